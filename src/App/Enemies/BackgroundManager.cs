using UnityEngine;
using System.Collections.Generic;
namespace App.Enemies {
/// <summary>
/// Holds tile bounds in three lists; only ActiveTiles is reset, spawned into and drawn.
/// </summary>
class BackgroundManager {
  GameObject mapA;
  GameObject mapB;
  public List<HitBounds> NearTiles = new List<HitBounds>();
  public List<HitBounds> ActiveTiles = new List<HitBounds>();
  public List<HitBounds> FarTiles =	new List<HitBounds>();
  public void SetMaps(GameObject x, GameObject y) {
    mapA = x;
    mapB = y;
  }
  public void UpdateTiles() {
    for (int i = 0;i<ActiveTiles.Count;i++) {
      ActiveTiles[i].Reset();
    }
  }
  /// <summary>
  /// A kabeType of exactly 1 attaches mapA; every other value attaches mapB.
  /// </summary>
  public void SpawnTile(float x1, float x2, float y, float z, int kabeType) {
    HitBounds r = new HitBounds();
    if (kabeType == 1) { 
      r.OnAttach(mapA);
    } else {
      r.OnAttach(mapB);
    }
    // Every tile shares the same last two bounds arguments, 0 and -50.
    r.SetBounds(x1, x2, y, z, 0, -50.0f);
    r.SetKind(kabeType);
    ActiveTiles.Add(r);
  }

  /// <summary>
  /// Near and far tiles get bounds but no map object and are never reset or drawn here.
  /// </summary>
  public void AddNearTile(float x1, float x2, float y, float z) {
       HitBounds r = new HitBounds();
       r.SetBounds(x1, x2, y, z, 0, -50.0f);	
       NearTiles.Add(r);
  }

  public void AddFarTile(float x1, float x2, float y, float z) {
       HitBounds r = new HitBounds();
       r.SetBounds(x1, x2, y, z, 0, -50.0f);	
       FarTiles.Add(r);
  }

  public void ClearNearTiles() {
    NearTiles.Clear();
  }

  public void ClearFarTiles() {
    FarTiles.Clear();
  }

  /// <summary>
  /// Drawing calls Clear on each active tile, which places its map copy.
  /// </summary>
  public void DrawTiles() {
    for (int i = 0;i<ActiveTiles.Count;i++) {
      ActiveTiles[i].Clear();
    }
  }
}
}
