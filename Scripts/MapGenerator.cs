/*
 * Rebuilds the tile children of this object from a map. It despawns all current children, then
 * spawns one tile per field on an offset grid: each row's YCoordinate moves it down by YSpacing,
 * and odd rows shift right by half of XSpacing. Land fields get a tile chosen by their color.
 * River fields get a tile chosen by which of their six neighbor directions hold a non-river field.
 * Each call to Generate clears the tiles left by the call before.
 */
using System.Collections.Generic;
using UnityEngine;
using garvoVo.Logic.TXM.Model.Map;

/// <summary>
/// Map Generator class
/// </summary>
public class MapGenerator : zfMonoBehaviourSingleton<MapGenerator>
{
    /// <summary>
    /// Gets or sets the Y spacing
    /// </summary>
    public float YSpacing = 0.77f;

    /// <summary>
    /// Gets or sets the X spacing
    /// </summary>
    public float XSpacing = 0.89f;

    /// <summary>
    /// Generates the Map
    /// </summary>
    /// <param name="map">The map</param>
    public void Generate(TXMMap map)
    {
        // delete the old fields
        List<GameObject> children = new List<GameObject>();
        // The children are gathered into a list first, so the loop over this.transform ends before
        // any child is despawned and despawning cannot change the set being enumerated.
        foreach (Transform child in this.transform)
        {
            children.Add(child.gameObject);
        }

        foreach (var child in children)
        {
            TrashMan.despawn(child);
        }

        // spawn and place the new fields
        foreach (var field in map.Fields.Values)
        {
            if (field.Color != FieldColor.River)
            {
                var spawnedTile = TrashMan.spawn(PrefabHolder._.GetTile(field.Color), Vector3.zero, Quaternion.identity);
                spawnedTile.transform.SetParent(this.transform);

                // Rows grow downward: YCoordinate 3 with YSpacing 0.77 gives y = -2.31.
                float y = (field.YCoordinate * -this.YSpacing);

                float x = 0;
                // Odd rows are shifted right by half a column to form the staggered layout;
                // XCoordinate 2 gives x = 1.78 in row 0 but 1.78 + 0.445 = 2.225 in row 1. In C# a
                // negative YCoordinate leaves a remainder of 0 or -1, so odd negative rows also
                // take the shifted branch.
                if (field.YCoordinate % 2 == 0)
                {
                    x = this.XSpacing * field.XCoordinate;
                }
                else
                {
                    x = this.XSpacing * field.XCoordinate + this.XSpacing / 2;
                }

                spawnedTile.transform.position = new Vector3(x, y, 0);
            }
            else
            {
                // get the neighbors
                // either underneath (left)
                bool isUnderneathLeft = true;

                // or underneath (right)
                bool isUnderneathRight = true;

                // top (left)
                bool isTopLeft = true;

                // top (right)
                bool isTopRight = true;

                // left
                bool isLeft = true;

                // right
                bool isRight = true;

                // Each flag starts true and is cleared when a non-river neighbor lies in that
                // direction, so a flag still true means that direction holds a river field or no
                // neighbor at all.
                foreach (var item in field.NeighborIds)
                {
                    var neighbor = map.Fields[item];

                    if (neighbor.Color != FieldColor.River)
                    {
                        // The side depends on row parity because of the half-column shift. From an
                        // even row, the right diagonal neighbor shares the field's XCoordinate, so
                        // only a smaller XCoordinate counts as left. From an odd row, the left
                        // diagonal neighbor shares it, so only a larger XCoordinate counts as
                        // right.
                        if (field.YCoordinate % 2 == 0)
                        {
                            // Within a side, a smaller neighbor YCoordinate clears the underneath
                            // flag, an equal one the plain side flag, and a larger one the top
                            // flag.
                            if (neighbor.XCoordinate < field.XCoordinate)
                            {
                                // left fields
                                if (neighbor.YCoordinate < field.YCoordinate)
                                {
                                    isUnderneathLeft = false;
                                }
                                else if (neighbor.YCoordinate == field.YCoordinate)
                                {
                                    isLeft = false;
                                }
                                else
                                {
                                    isTopLeft = false;
                                }
                            }
                            else
                            {
                                // right side
                                if (neighbor.YCoordinate < field.YCoordinate)
                                {
                                    isUnderneathRight = false;
                                }
                                else if (neighbor.YCoordinate == field.YCoordinate)
                                {
                                    isRight = false;
                                }
                                else
                                {
                                    isTopRight = false;
                                }
                            }
                        }
                        else
                        {
                            if (neighbor.XCoordinate > field.XCoordinate)
                            {
                                // right side
                                if (neighbor.YCoordinate < field.YCoordinate)
                                {
                                    isUnderneathRight = false;
                                }
                                else if (neighbor.YCoordinate == field.YCoordinate)
                                {
                                    isRight = false;
                                }
                                else
                                {
                                    isTopRight = false;
                                }
                            }
                            else
                            {
                                // left fields
                                if (neighbor.YCoordinate < field.YCoordinate)
                                {
                                    isUnderneathLeft = false;
                                }
                                else if (neighbor.YCoordinate == field.YCoordinate)
                                {
                                    isLeft = false;
                                }
                                else
                                {
                                    isTopLeft = false;
                                }
                            }
                        }
                    }
                }

                // The flags are passed positionally: the underneath pair, then right, top right,
                // top left and left. This order decides which neighbor each parameter of
                // GetRiverTile receives.
                var riverTile = PrefabHolder._.GetRiverTile(isUnderneathLeft, isUnderneathRight, isRight, isTopRight, isTopLeft, isLeft);
                // Unlike land tiles, which use an identity rotation, river tiles keep the rotation
                // set on their prefab.
                var spawnedRiver = TrashMan.spawn(riverTile, Vector3.zero, riverTile.transform.rotation);
                spawnedRiver.transform.SetParent(this.transform);

                // Same placement formula as land tiles, so river and land fields line up on one
                // grid.
                float y = (field.YCoordinate * -this.YSpacing);
                float x = 0;
                if (field.YCoordinate % 2 == 0)
                {
                    x = (this.XSpacing * field.XCoordinate);
                }
                else
                {
                    x = (this.XSpacing * field.XCoordinate) + (this.XSpacing / 2);
                }

                spawnedRiver.transform.position = new Vector3(x, y, 0);
            }
        }
    }
}
