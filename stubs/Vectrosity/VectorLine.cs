// Stand-in for Vectrosity's VectorLine: a record of the line's name, points, material and width; drawing draws nothing and keeps the points.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public class VectorLine
	{
		static VectorCanvas sCanvas3D;
		public string name;
		public List<Vector3> points3;
		public Material material;
		public float lineWidth;
		public bool isAutoDrawing;

		public VectorLine(string name, Vector3[] points, Material material, float width)
		{
			this.name = name;
			points3 = new List<Vector3>(points);
			this.material = material;
			lineWidth = width;
		}

		public static VectorCanvas canvas3D
		{
			get
			{
				if (sCanvas3D == null) sCanvas3D = new GameObject("VectorCanvas3D").AddComponent<VectorCanvas>();
				return sCanvas3D;
			}
		}

		public void Draw3DAuto() { isAutoDrawing = true; }
	}

	// The canvas that 3D lines are drawn on (a UnityEngine.Canvas in Vectrosity).
	public class VectorCanvas : MonoBehaviour
	{
		public int sortingLayerID;
	}
}
