/*
 * Holds three lists of HitBounds tiles: active tiles, which are attached to one of two map objects
 * and get Reset and Draw called by UpdateTiles and DrawTiles, and area and gate tiles, which only
 * carry bounds. SetMaps must be called before SpawnTile, since spawning attaches the tile to
 * whichever map was stored. Every tile gets the same vertical bounds, 0 and -50.
 */
using UnityEngine;
using System.Collections.Generic;
namespace App.Enemies {
class BackgroundManager {
  GameObject mapA;
  GameObject mapB;
  public List<HitBounds> AreaTiles = new List<HitBounds>();
  public List<HitBounds> ActiveTiles = new List<HitBounds>();
  public List<HitBounds> GateTiles =	new List<HitBounds>();
  public void SetMaps(GameObject mapA, GameObject mapB) {
    this.mapA = mapA;
    this.mapB = mapB;
  }
  public void UpdateTiles() {
    for (int i = 0;i<ActiveTiles.Count;i++) {
      ActiveTiles[i].Reset();
    }
  }
  /// <summary>
  /// A kind of 1 attaches the tile to the first map, and any other value, such as 0 or 2, attaches
  /// it to the second. The same kind is also stored on the tile through SetKind.
  /// </summary>
  public void SpawnTile(float minX, float maxX, float minZ, float maxZ, int kabeType) {
    HitBounds tile = new HitBounds();
    if (kabeType == 1) { 
      tile.OnAttach(mapA);
    } else {
      tile.OnAttach(mapB);
    }
    tile.SetBounds(minX, maxX, minZ, maxZ, 0, -50.0f);
    tile.SetKind(kabeType);
    ActiveTiles.Add(tile);
  }

  /// <summary>
  /// Area and gate tiles get bounds but no map object and are never reset or drawn here.
  /// </summary>
  public void AddAreaTile(float minX, float maxX, float minZ, float maxZ) {
       HitBounds tile = new HitBounds();
       tile.SetBounds(minX, maxX, minZ, maxZ, 0, -50.0f);	
       AreaTiles.Add(tile);
  }

  public void AddGateTile(float minX, float maxX, float minZ, float maxZ) {
       HitBounds tile = new HitBounds();
       tile.SetBounds(minX, maxX, minZ, maxZ, 0, -50.0f);	
       GateTiles.Add(tile);
  }

  public void ClearAreaTiles() {
    AreaTiles.Clear();
  }

  public void ClearGateTiles() {
    GateTiles.Clear();
  }

  /// <summary>
  /// Drawing places each active tile's map copy.
  /// </summary>
  public void DrawTiles() {
    for (int i = 0;i<ActiveTiles.Count;i++) {
      ActiveTiles[i].Draw();
    }
  }
}
}
