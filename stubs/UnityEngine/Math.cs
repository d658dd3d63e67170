/*
 * Stand-in for the Unity engine, which is not on these machines; it leaves out rendering, physics
 * and sound. The math types, which compute for real: Vector3, Quaternion, Color, Mathf, Random.
 */
using System;

namespace UnityEngine
{
  public struct Vector3
  {
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    /// <summary>
    /// Only an exact zero length gives zero here; Unity also returns zero for any length not above
    /// 1e-5.
    /// </summary>
    public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
  }

  public struct Quaternion
  {
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w)
    {
      this.x = x;
      this.y = y;
      this.z = z;
      this.w = w;
    }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // Degrees about z, then x, then y, as in Unity.
    public static Quaternion Euler(float x, float y, float z) =>
      Axis(new Vector3(0, 1, 0), y) * Axis(new Vector3(1, 0, 0), x) * Axis(new Vector3(0, 0, 1), z);

    static Quaternion Axis(Vector3 axis, float degrees)
    {
      float half = degrees * Mathf.PI / 360, sin = (float)Math.Sin(half);
      return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, (float)Math.Cos(half));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
      var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
      return new Vector3(r.x, r.y, r.z);
    }
  }

  public struct Color
  {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1)
    {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }

    public static Color red => new Color(1, 0, 0);
    public static Color green => new Color(0, 1, 0);
  }

  public static class Mathf
  {
    public const float PI = (float)Math.PI;
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Min(float a, float b) => Math.Min(a, b);
  }

  public static class Random
  {
    static readonly System.Random random = new System.Random();

    // The maximum is excluded.
    public static int Range(int min, int max) => random.Next(min, max);
  }
}
