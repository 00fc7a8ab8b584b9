/*
 * Holds an axis-aligned box as a min and a max per axis. It shows the box by moving an
 * instantiated copy of a GameObject to the box's bottom centre and scaling it to the box's size.
 * OnAttach must run before Draw, which uses that copy.
 */
using UnityEngine;

namespace App.Enemies {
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
		/// The tile keeps its own copy of the map object, which Draw places.
		/// </summary>
		public void OnAttach (GameObject target) {
				body = (GameObject)Object.Instantiate (target);
		}
		public void Reset () {
		}

		public void SetBounds (float minX, float maxX, float minZ, float maxZ, float minY, float maxY) {
				this.minX = minX;
				this.maxX = maxX;
				this.minZ = minZ;
				this.maxZ = maxZ;
				this.minY = minY;
				this.maxY = maxY;
		}

		public int GetKind () {
				return kind;
		}
	
		public void SetKind (int kind) {
				this.kind = kind;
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
		/// Abs keeps the sizes positive when min and max are swapped: minX 10 and maxX 4 give a
		/// width of 6.
		/// </summary>
		public Vector3 GetSize () {
				Vector3 size;
				size.x = System.Math.Abs (maxX - minX);
				size.y = System.Math.Abs (maxY - minY);
				size.z = System.Math.Abs (maxZ - minZ);
				return size;
		}
	
		/// <summary>
		/// y is minY, not the middle, so the copy is placed at the box's floor.
		/// </summary>
		public Vector3 GetCenter () {
				Vector3 center;
				center.x = (maxX + minX) / 2f;
				center.y = minY;
				center.z = (maxZ + minZ) / 2f;
				return center;
		}

		/// <summary>
		/// Places the map copy at the centre, scaled to the size.
		/// </summary>
		public void Draw () {
				body.transform.position = GetCenter ();
				body.transform.localScale = GetSize ();
		}
}
}
