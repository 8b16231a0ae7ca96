/*
 * Draws a ribbon behind each registered body. AddLine records a cross-piece at the body's
 * position, perpendicular to its velocity, and FixedUpdate rebuilds that trail's mesh from all
 * cross-pieces. Update draws every mesh each frame at z 1.95.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrailsManager : MonoBehaviour {

	private class Line
	{
		public Vector3 v1, v2;
		public Vector3 center;

		/// <summary>
		/// Running length along the trail, used as the U texture coordinate so the texture tiles
		/// along the path.
		/// </summary>
		public float distanceFromBeginning;
		
		public Line(Vector3 _v1, Vector3 _v2)
		{
			v1 = _v1;
			v2 = _v2;
			center = 0.5f*(v1 + v2);

			distanceFromBeginning = 0;
		}
	}

	private class Trail
	{
		public Transform transform;
		public Rigidbody2D rigidbody2D;
		public Mesh currentMesh = new Mesh();
		public List<Mesh> meshes = new List<Mesh>();
		public List<Line> lines = new List<Line>();
	}

	/// <summary>
	/// Each cross-piece is 0.2 wide, 0.1 to each side of the body.
	/// </summary>
	static float halfWidth = 0.1f;

	public Material material;

	private int trailsCounter;
	private List<Trail> trails = new List<Trail>();

	void Awake()
	{
		// Disabling only stops Update and FixedUpdate; CreateTrail and AddLine still run if they
		// are called.
		if (!GUIGlobals.trails) enabled = false;
	}

	void Reset ()
	{
		trailsCounter = 0;
		trails.Clear();
	}

	/// <summary>
	/// The returned id is the trail's index in trails, which holds while trailsCounter equals
	/// trails.Count.
	/// </summary>
	public int CreateTrail (MonoBehaviour monoBehaviour)
	{
		int ret = trailsCounter;

		Trail t = new Trail();
		t.transform = monoBehaviour.GetComponent<Transform>();
		t.rigidbody2D = monoBehaviour.GetComponent<Rigidbody2D>();
		trails.Add(t);
		trailsCounter++;

		return ret;
	}

	public void AddLine(int trailID)
	{
		Vector2 horStrip = trails[trailID].rigidbody2D.velocity;
		horStrip = new Vector2(horStrip.y, -horStrip.x);
		Vector3 crossDirection = new Vector3(horStrip.x, horStrip.y, 0);
		// A zero velocity normalizes to zero, so both ends of the cross-piece land on the body
		// position.
		crossDirection.Normalize();

		Line l = new Line(trails[trailID].transform.position - halfWidth*crossDirection, trails[trailID].transform.position + halfWidth*crossDirection);
		
		int count = trails[trailID].lines.Count;
		if (count > 0)
		{
			l.distanceFromBeginning = Vector3.Distance(l.center, trails[trailID].lines[count-1].center);
			l.distanceFromBeginning += trails[trailID].lines[count-1].distanceFromBeginning;
		}

		trails[trailID].lines.Add(l);
	}

	void FixedUpdate ()
	{
		for (int i = 0; i < trails.Count; i++)
		{
			if (trails[i].lines.Count > 1)
			{
				// Two vertices per cross-piece, with V 0 at v1 and V 1 at v2.
				Vector3[] vertices = new Vector3[2*trails[i].lines.Count];
				Vector2[] uvs = new Vector2[2*trails[i].lines.Count];
				
				for (int j = 0; j < trails[i].lines.Count; j++)
				{
					vertices[2*j] = trails[i].lines[j].v1;
					vertices[2*j+1] = trails[i].lines[j].v2;
					
					uvs[2*j] = new Vector2(trails[i].lines[j].distanceFromBeginning, 0);
					uvs[2*j + 1] = new Vector2(trails[i].lines[j].distanceFromBeginning, 1);
				}
				
				// Two triangles per gap between cross-pieces; for example, 3 lines give 6 vertices
				// and 12 indices.
				int[] triangles = new int[6*(trails[i].lines.Count-1)];
				
				for(int j = 0; j < trails[i].lines.Count - 1; j++)
				{
					int t1 = 2*j;
					int t2 = 2*j + 1;
					int t3 = 2*j + 2;
					int t4 = 2*j + 3;
					
					triangles[6*j] = t3;
					triangles[6*j + 1] = t2;
					triangles[6*j + 2] = t1;
					triangles[6*j + 3] = t4;
					triangles[6*j + 4] = t2;
					triangles[6*j + 5] = t3;
				}
				
				trails[i].currentMesh.vertices = vertices;
				trails[i].currentMesh.uv = uvs;
				trails[i].currentMesh.triangles = triangles;
			}

			// Past 200 lines, the mesh just built is frozen into meshes and only the last line is
			// kept, so the new mesh continues from the same edge.
			if (trails[i].lines.Count > 200)
			{
				trails[i].lines.RemoveRange(0, trails[i].lines.Count-1);
				
				trails[i].meshes.Add(trails[i].currentMesh);
				trails[i].currentMesh = new Mesh();
			}
		}
	}

	void Update ()
	{
		for (int i = 0; i < trails.Count; i++)
		{
			Graphics.DrawMesh(trails[i].currentMesh, Matrix4x4.TRS(new Vector3(0, 0, 1.95f), Quaternion.identity, Vector3.one), material, 0);
			
			for (int j = 0; j < trails[i].meshes.Count; j++)
				Graphics.DrawMesh(trails[i].meshes[j], Matrix4x4.TRS(new Vector3(0, 0, 1.95f), Quaternion.identity, Vector3.one), material, 0);
		}
	}

}
