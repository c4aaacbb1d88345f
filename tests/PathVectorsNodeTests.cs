/*
 * Checks the path node's lengths, sample positions and points on a 3-4-5 triangle against values
 * worked out by hand. Run fills the pins as the host does and evaluates, and Near flattens a
 * spread and compares it within 1e-9.
 */
using System;
using System.Linq;
using VVVV.Nodes;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VMath;
using Xunit;

public class PathVectorsNodeTests
{
	/// <summary>
	/// Legs of 3 and 4 give a length of 7 when open, and 12 with the closing leg of 5.
	/// </summary>
	static readonly Vector3D[] Corner = { new Vector3D(0, 0, 0), new Vector3D(3, 0, 0), new Vector3D(3, 4, 0) };

	// Fills the pins as the host does, a path and an input spread a row, then evaluates.
	static PathVectorsNode Run(Vector3D[][] paths, double[][] inputs, params bool[] closed)
	{
		var node = new PathVectorsNode
		{
			FHelperPoints = new Spread<ISpread<Vector3D>>(paths.Select(p => new Spread<Vector3D>(p)).ToArray()),
			FInput = new Spread<ISpread<double>>(inputs.Select(i => new Spread<double>(i)).ToArray()),
			FClosed = new Spread<bool>(closed),
			FOutputPoints = new Spread<Vector3D>(),
			FOutputSlice = new Spread<double>(),
			FLength = new Spread<double>()
		};
		node.Evaluate(0);
		return node;
	}

	// Compares slices, points flattened to x, y, z, with a tolerance.
	static void Near<T>(ISpread<T> actual, params double[] expected)
	{
		// Slices that are not vectors are unboxed as double, and the sequence lengths must match
		// as well.
		var flat = Enumerable.Range(0, actual.SliceCount).Select(i => (object)actual[i]).SelectMany(v => v is Vector3D p ? new[] { p.x, p.y, p.z } : new[] { (double)v });
		Assert.Equal(expected, flat, (a, b) => Math.Abs(a - b) < 1e-9);
	}

	[Fact]
	public void OpenPath()
	{
		var node = Run(new[] { Corner }, new[] { new[] { 0, 0.65, 1 } }, false);
		// 0.65 × 7 = 4.55 lies 1.55 into the 4-long second segment, so the slice is 1 + 1.55/4 =
		// 1.3875 and the point is (3, 1.55, 0).
		Near(node.FOutputSlice, 0, 1.3875, 2);
		Near(node.FOutputPoints, 0, 0, 0, 3, 1.55, 0, 3, 4, 0);
		Near(node.FLength, 7);
	}

	[Fact]
	public void ClosedPathCountsSegmentBackToFirstPoint()
	{
		var node = Run(new[] { Corner }, new[] { new[] { 1.0 } }, true);
		Near(node.FLength, 12);
		Near(node.FOutputPoints, 0, 0, 0);
		// Evaluating again must replace the length, not append to it.
		node.FClosed = new Spread<bool>(false);
		node.Evaluate(0);
		Near(node.FLength, 7);
	}

	[Fact]
	public void PathOfOnePointGivesItsPointAndLeavesOtherPathsTheirLength()
	{
		var line = new[] { new Vector3D(0, 0, 0), new Vector3D(0, 10, 0) };
		var node = Run(new[] { Corner, new[] { new Vector3D(5, 5, 5) }, line }, new[] { new[] { 1.0 } }, false, true, false);
		Near(node.FLength, 7, 0, 10);
		Near(node.FOutputPoints, 3, 4, 0, 5, 5, 5, 0, 10, 0);
		Near(Run(new Vector3D[0][], new[] { new[] { 1.0 } }).FOutputPoints);
	}

	[Fact]
	public void EachPathReadsItsOwnInputsAndExtraInputSpreadsWrap()
	{
		var node = Run(new[] { Corner, Corner }, new[] { new[] { 0, 0.65, 1 }, new[] { 0.875, 0.25 }, new[] { 0.5 } }, false, true);
		// The third input spread wraps to the first, open path: 0.5 × 7 = 3.5 lies 0.5 into the
		// second segment, giving slice 1.125 and point (3, 0.5, 0).
		Near(node.FOutputSlice, 0, 1.3875, 2, 2.7, 1, 1.125);
		Near(node.FOutputPoints, 0, 0, 0, 3, 1.55, 0, 3, 4, 0, 0.9, 1.2, 0, 3, 0, 0, 3, 0.5, 0);
	}
}
