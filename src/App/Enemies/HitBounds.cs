using UnityEngine;

namespace App.Enemies {
/// <summary>
/// Axis-aligned box on x and z with a bottom and top on y.
/// </summary>
internal class HitBounds {
		float minX;
		float maxX;
		float minZ;
		float maxZ;
		float minY;
		float maxY;
		int kind = 1;
		GameObject body;
		/// <summary>
		/// The tile keeps its own copy of the map object, which Clear draws.
		/// </summary>
		public void OnAttach (GameObject target) {
				body = (GameObject)Object.Instantiate (target);
		}
		public void Reset () {
		}

		/// <summary>
		/// Argument order is minX, maxX, minZ, maxZ, minY, maxY.
		/// </summary>
		public void SetBounds (float x, float y, float z, float u1, float u2, float u3) {
				minX = x;
				maxX = y;
				minZ = z;
				maxZ = u1;
				minY = u2;
				maxY = u3;
		}

		public int GetKind () {
				return kind;
		}
	
		public void SetKind (int x) {
				kind = x;
		}
		
		public float GetMinX () {
				return minX;
		}
	
		public float GetMaxX () {
				return maxX;
		}
	
		public float GetMinZ () {
				return minZ;
		}
	
		public float GetMaxZ () {
				return maxZ;
		}
	
		/// <summary>
		/// Sizes are absolute, so swapped min and max still give positive extents.
		/// </summary>
		public Vector3 GetSize () {
				Vector3 x;
				x.x = System.Math.Abs (maxX - minX);
				x.y = System.Math.Abs (maxY - minY);
				x.z = System.Math.Abs (maxZ - minZ);
				return x;
		}
	
		public Vector3 GetCenter () {
				Vector3 x;
				x.x = (maxX + minX) / 2f;
				// Centre uses the bottom on y, not the midpoint, so the box grows upward from it.
				x.y = minY;
				x.z = (maxZ + minZ) / 2f;
				return x;
		}

		/// <summary>
		/// The draw step: places the map copy at the centre, scaled to the size.
		/// </summary>
		public void Clear () {
				body.transform.position = GetCenter ();
				body.transform.localScale = GetSize ();
		}
}
}
