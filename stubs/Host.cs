// Stand-in for the host's plugin interfaces and math types, which no registry serves.
using System;
using System.Collections.Generic;

namespace VVVV.PluginInterfaces.V1
{
	public interface IPluginEvaluate
	{
		void Evaluate(int SpreadMax);
	}
}

namespace VVVV.PluginInterfaces.V2
{
	public class PluginInfoAttribute : Attribute
	{
		public string Name, Category, Help, Tags, Author;
	}

	public class InputAttribute : Attribute
	{
		/// <summary>
		/// The pin name is ignored in this stub, whereas the host's attribute stores it as the
		/// pin's name.
		/// </summary>
		public InputAttribute(string name) { }
	}

	public class OutputAttribute : Attribute
	{
		public OutputAttribute(string name) { }
	}

	public interface ISpread<T>
	{
		T this[int index] { get; }
		int SliceCount { get; set; }
		void Add(T item);
	}

	// Indices wrap around the slice count; an empty spread gives default(T).
	public class Spread<T> : ISpread<T>
	{
		readonly List<T> slices;

		public Spread(params T[] slices)
		{
			this.slices = new List<T>(slices);
		}

		public T this[int index] => slices.Count == 0 ? default(T) : slices[(index % slices.Count + slices.Count) % slices.Count];

		public int SliceCount
		{
			get { return slices.Count; }
			set
			{
				if (value < slices.Count) slices.RemoveRange(value, slices.Count - value);
				while (slices.Count < value) slices.Add(default(T));
			}
		}

		public void Add(T item) => slices.Add(item);
	}
}

namespace VVVV.Utils.VColor
{
}

namespace VVVV.Utils.VMath
{
	public struct Vector3D
	{
		public double x, y, z;

		public Vector3D(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public double Length => Math.Sqrt(x * x + y * y + z * z);

		public static Vector3D operator +(Vector3D a, Vector3D b) => new Vector3D(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3D operator -(Vector3D a, Vector3D b) => a + b * -1;

		public static Vector3D operator *(Vector3D a, double s) => new Vector3D(a.x * s, a.y * s, a.z * s);
	}
}
