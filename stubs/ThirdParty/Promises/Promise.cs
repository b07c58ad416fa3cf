// Stand-in for the "Promises" asset (jQuery-style Deferred/Promise). Settling is synchronous and one-shot:
// a second Resolve/Reject is ignored, and a handler added after settlement runs at once.
using System;
using System.Collections.Generic;

namespace Promises
{
	public class Promise
	{
		protected enum Outcome { Any, Resolved, Rejected }

		Outcome state = Outcome.Any;
		readonly List<(Outcome on, Action run)> handlers = new List<(Outcome, Action)>();

		protected Exception Error { get; private set; }

		protected bool Settled => state != Outcome.Any;

		public Promise Done(Action callback) => Add(Outcome.Resolved, callback);

		public Promise Fail(Action callback) => Add(Outcome.Rejected, callback);

		public Promise Fail(Action<Exception> callback) => Add(Outcome.Rejected, () => callback(Error));

		public Promise Always(Action callback) => Add(Outcome.Any, callback);

		protected Promise Add(Outcome on, Action run)
		{
			if (!Settled)
				handlers.Add((on, run));
			else if (on == Outcome.Any || on == state)
				run();
			return this;
		}

		protected void Settle(bool resolved, Exception error)
		{
			if (Settled)
				return;
			state = resolved ? Outcome.Resolved : Outcome.Rejected;
			Error = error;
			foreach (var (on, run) in handlers.ToArray())
				if (on == Outcome.Any || on == state)
					run();
			handlers.Clear();
		}
	}

	public class Promise<T> : Promise
	{
		protected T Value { get; set; }

		public Promise<T> Done(Action<T> callback) => (Promise<T>)Add(Outcome.Resolved, () => callback(Value));
	}

	public class Deferred : Promise
	{
		public void Resolve() => Settle(true, null);

		public void Reject(Exception error) => Settle(false, error);

		public Promise Promise() => this;
	}

	public class Deferred<T> : Promise<T>
	{
		public void Resolve() => Settle(true, null);

		public void Resolve(T value)
		{
			if (!Settled)
				Value = value;
			Settle(true, null);
		}

		public void Reject() => Settle(false, null);

		public void Reject(Exception error) => Settle(false, error);

		public Promise<T> Promise() => this;
	}
}
