// Stand-in for Vectrosity's VectorLine: holds its points, colour, width, material and its own object (RectTransform + MeshRenderer); nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public class VectorLine
	{
		public List<Vector3> points3;
		public float textureScale;
		public float textureOffset;
		public Material material;
		public Texture texture;

		/// <summary>
		/// When set, points3 are local to this transform and are drawn through it.
		/// </summary>
		public Transform drawTransform;

		private readonly GameObject lineObject;
		private readonly RectTransform lineRect;
		private Color lineColor = Color.white;
		private float width = 1f;
		private bool autoDraw;
		private readonly List<Vector3> drawnPoints = new List<Vector3>();

		public VectorLine(string name, List<Vector3> points, float width)
		{
			points3 = points ?? new List<Vector3>();
			this.width = width;
			lineObject = new GameObject(name, typeof(RectTransform));
			lineRect = lineObject.GetComponent<RectTransform>();
			lineObject.AddComponent<MeshRenderer>();
			lineObject.AddComponent<VectorLineAutoDrawer>().line = this;
		}

		public Color color
		{
			get { return lineColor; }
			set { lineColor = value; }
		}

		public int layer
		{
			get { return lineObject.layer; }
			set { lineObject.layer = value; }
		}

		public RectTransform rectTransform
		{
			get { return lineRect; }
		}

		/// <summary>
		/// World positions of the points as of the last Draw3D (drawTransform applied).
		/// </summary>
		public List<Vector3> drawnPoints3
		{
			get { return drawnPoints; }
		}

		public bool isAutoDrawing
		{
			get { return autoDraw; }
		}

		public void SetColor(Color color)
		{
			lineColor = color;
		}

		public void SetWidth(float width)
		{
			this.width = width;
		}

		public void Draw3D()
		{
			drawnPoints.Clear();
			foreach (Vector3 p in points3)
			{
				drawnPoints.Add(drawTransform != null ? drawTransform.TransformPoint(p) : p);
			}
		}

		/// <summary>
		/// Draws now and again after every frame's LateUpdate, while the line exists.
		/// </summary>
		public void Draw3DAuto()
		{
			autoDraw = true;
			Draw3D();
		}

		public static VectorLine SetRay3D(Color color, Vector3 origin, Vector3 direction)
		{
			VectorLine line = new VectorLine("Ray", new List<Vector3> { origin, origin + direction }, 1f);
			line.color = color;
			line.Draw3D();
			return line;
		}

		public static VectorLine SetLine3D(Color color, params Vector3[] points)
		{
			VectorLine line = new VectorLine("Line", new List<Vector3>(points), 1f);
			line.color = color;
			line.Draw3D();
			return line;
		}

		/// <summary>
		/// Destroys the line's object and clears the reference.
		/// </summary>
		public static void Destroy(ref VectorLine line)
		{
			if (line != null)
			{
				line.autoDraw = false;
				if (line.lineObject != null)
				{
					Object.Destroy(line.lineObject);
				}
				line = null;
			}
		}
	}

	// Redraws an auto-drawn line after each frame's updates, as Vectrosity's line manager does.
	internal class VectorLineAutoDrawer : MonoBehaviour
	{
		internal VectorLine line;

		void LateUpdate()
		{
			if (line != null && line.isAutoDrawing)
			{
				line.Draw3D();
			}
		}
	}
}
