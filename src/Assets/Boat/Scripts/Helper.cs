/*
 * Static helpers that build a quad mesh sized to a texture, destroy all children of a transform,
 * and fill an array with one value.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Boat.Scripts
{
	public class Helper
	{
		public static Mesh CreateMesh(Texture source)
		{
			var mesh = new Mesh();

			var vertices = new Vector3[4];
			var uvRect = new Rect(0, 0, 1, 1);

			var halfW = source.width / 2f;
			var halfH = source.height / 2f;

			// Corners run clockwise from bottom-left and are centred on the origin, so a 64x32
			// texture gives corners at ±32, ±16 units.
			vertices[0] = new Vector3(-halfW, -halfH);
			vertices[1] = new Vector3(-halfW, halfH);
			vertices[2] = new Vector3(halfW, halfH);
			vertices[3] = new Vector3(halfW, -halfH);

			int[] triangles = { 0, 1, 2, 0, 2, 3 };

			Vector2[] uv =
			{
				new Vector2(uvRect.xMin, uvRect.yMin),
				new Vector2(uvRect.xMin, uvRect.yMax),
				new Vector2(uvRect.xMax, uvRect.yMax),
				new Vector2(uvRect.xMax, uvRect.yMin)
			};

			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.triangles = triangles;

			mesh.RecalculateNormals();
			mesh.RecalculateBounds();

			return mesh;
		}

		public static void RemoveChildren(Transform transform)
		{
			// The children are copied into a list before any Destroy call.
			var children = transform.Cast<Transform>().ToList();
			foreach (var child in children)
				Object.Destroy(child.gameObject);
		}

		public static void FillArray<T>(T[] array, T value)
		{
			// A null array is ignored rather than throwing.
			if (array == null)
				return;

			for (var i = 0; i < array.Length; i++)
				array[i] = value;
		}
	}
}
