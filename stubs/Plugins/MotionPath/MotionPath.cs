// Replacement for the Motion Path asset's MotionPath component (the path each road piece carries) and
// for Mathfx.Hermite (Unify wiki), as the game's path followers and coin/eyeball effects call them.
// Really does: a Catmull-Rom curve through controlPoints (local to this transform, evaluated in world
// space; closed when looping). length is its arc length, measured over `samples` sample steps;
// PointOnNormalizedPath(t) is the point at fraction t of that length (t clamped to 0..1, or wrapped
// when looping) and NormalOnNormalizedPath(t) the unit tangent there, i.e. the direction of travel.
// Mathfx.Hermite eases from start to end: Lerp(start, end, t*t*(3-2t)).
using UnityEngine;

public class MotionPath : MonoBehaviour
{
	public Vector3[] controlPoints = new Vector3[0];
	public int samples = 100;
	public bool looping;

	public float length
	{
		get
		{
			Vector3[] p = WorldPoints();
			float[] table = LengthTable(p);
			return table.Length == 0 ? 0f : table[table.Length - 1];
		}
	}

	public Vector3 PointOnNormalizedPath(float t)
	{
		Vector3[] p = WorldPoints();
		if (p.Length < 2)
			return p.Length == 1 ? p[0] : transform.position;
		return Evaluate(p, CurveParameter(p, t));
	}

	public Vector3 NormalOnNormalizedPath(float t)
	{
		Vector3[] p = WorldPoints();
		if (p.Length < 2)
			return transform.forward;
		float u = CurveParameter(p, t);
		int seg;
		float s;
		Split(p, u, out seg, out s);
		Vector3 p0, p1, p2, p3;
		Corners(p, seg, out p0, out p1, out p2, out p3);
		Vector3 tangent = 0.5f * ((p2 - p0) + 2f * (2f * p0 - 5f * p1 + 4f * p2 - p3) * s + 3f * (3f * p1 - p0 - 3f * p2 + p3) * (s * s));
		return tangent.magnitude > 0f ? tangent.normalized : (p1 != p2 ? (p2 - p1).normalized : transform.forward);
	}

	Vector3[] WorldPoints()
	{
		Vector3[] p = new Vector3[controlPoints == null ? 0 : controlPoints.Length];
		for (int i = 0; i < p.Length; i++)
			p[i] = transform.TransformPoint(controlPoints[i]);
		return p;
	}

	int Segments(Vector3[] p)
	{
		return looping ? p.Length : p.Length - 1;
	}

	int Steps(Vector3[] p)
	{
		return Mathf.Max(samples, Segments(p));
	}

	/// <summary>The four points of segment seg; the ends repeat when not looping.</summary>
	void Corners(Vector3[] p, int seg, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3)
	{
		p0 = At(p, seg - 1);
		p1 = At(p, seg);
		p2 = At(p, seg + 1);
		p3 = At(p, seg + 2);
	}

	Vector3 At(Vector3[] p, int i)
	{
		int n = p.Length;
		return looping ? p[((i % n) + n) % n] : p[Mathf.Clamp(i, 0, n - 1)];
	}

	/// <summary>Splits the curve parameter u (0..segments) into a segment and the fraction within it.</summary>
	void Split(Vector3[] p, float u, out int seg, out float s)
	{
		int segments = Segments(p);
		seg = Mathf.Min((int)u, segments - 1);
		s = u - seg;
	}

	Vector3 Evaluate(Vector3[] p, float u)
	{
		int seg;
		float s;
		Split(p, u, out seg, out s);
		Vector3 p0, p1, p2, p3;
		Corners(p, seg, out p0, out p1, out p2, out p3);
		return 0.5f * (2f * p1 + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (s * s) + (3f * p1 - p0 - 3f * p2 + p3) * (s * s * s));
	}

	/// <summary>Arc length from the start to each of the Steps+1 evenly spaced curve parameters.</summary>
	float[] LengthTable(Vector3[] p)
	{
		if (p.Length < 2)
			return new float[0];
		int steps = Steps(p);
		float segments = Segments(p);
		float[] table = new float[steps + 1];
		Vector3 previous = Evaluate(p, 0f);
		for (int i = 1; i <= steps; i++)
		{
			Vector3 point = Evaluate(p, segments * i / steps);
			table[i] = table[i - 1] + Vector3.Distance(previous, point);
			previous = point;
		}
		return table;
	}

	/// <summary>The curve parameter (0..segments) at fraction t of the arc length.</summary>
	float CurveParameter(Vector3[] p, float t)
	{
		t = looping ? t - Mathf.Floor(t) : Mathf.Clamp01(t);
		float[] table = LengthTable(p);
		int steps = table.Length - 1;
		float segments = Segments(p);
		float total = table[steps];
		if (total <= 0f)
			return segments * t;
		float target = t * total;
		int i = 1;
		while (i < steps && table[i] < target)
			i++;
		float span = table[i] - table[i - 1];
		float f = span > 0f ? (target - table[i - 1]) / span : 0f;
		return segments * (i - 1 + f) / steps;
	}
}

public static class Mathfx
{
	public static float Hermite(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
	}
}
