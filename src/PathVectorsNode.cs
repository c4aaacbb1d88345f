/*
 * Places points along polylines by arc length: for each spread of helper points, PreCalc builds
 * cumulative distances and appends the total to FLength, then Calc scales each input by that
 * total. FindIndex turns that distance into a fractional point index, and GetPoint interpolates
 * between neighbouring helpers. Calc reads FLength by helper index, so every PreCalc must finish
 * first.
 */
#region Using directives

using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VColor;
using VVVV.Utils.VMath;

using System;

#endregion Using directives

namespace VVVV.Nodes
{
	#region PluginInfo
	[PluginInfo(Name = "PathVectors",
				Category = "3d",
				Help = "calculates points along a spline's path",
				Tags = "",
				Author = "jdoe")]
	#endregion PluginInfo
	public class PathVectorsNode : IPluginEvaluate
	{
		#region fields & pins
		[Input("HelperPoints")]
		public ISpread<ISpread<Vector3D>> FHelperPoints;
		
		[Input("Input")]
		public ISpread<ISpread<double>> FInput;
		
		[Input("Closed")]
		public ISpread<bool> FClosed;
		
		[Output("OutputPoints")]
		public ISpread<Vector3D> FOutputPoints;
		
		[Output("OutputSlice")]
		public ISpread<double> FOutputSlice;
		
		[Output("Length")]
		public ISpread<double> FLength;
		#endregion fields & pins

		/// <summary>
		/// One cumulative-distance array per helper spread, kept between evaluations so arrays of
		/// unchanged size are reused.
		/// </summary>
		double[][] lengths;
		//called when data for any output pin is requested
		public void Evaluate(int SpreadMax)
		{
			FOutputPoints.SliceCount = 0;
			FOutputSlice.SliceCount = 0;
			FLength.SliceCount = 0;			
			
			// Without helper points nothing is output; otherwise the longer of the two spreads
			// drives the loop.
			SpreadMax = FHelperPoints.SliceCount == 0 ? 0 : Math.Max(FHelperPoints.SliceCount, FInput.SliceCount);

			if (lengths == null || lengths.Length != FHelperPoints.SliceCount)
			{
				lengths = new double[FHelperPoints.SliceCount][];				
			}
			
			for (var i = 0; i < FHelperPoints.SliceCount; i++)
			{
				lengths[i] = PreCalc(i);
			}
			
			for (var j = 0; j < SpreadMax; j++)
			{
				for (var x = 0; x < FInput[j].SliceCount; x++)
				{
					// The modulo cycles helper data when there are more input spreads than helper
					// spreads.
					Calc(lengths[j%lengths.Length], j, x);
				}
			}
		}

		/// <summary>
		/// calculates lengths array and total length at given index
		/// </summary>
		/// <param name="index">helper index</param>
		/// <returns>array of pathlength at each helper point</returns>
		double[] PreCalc(int index)
		{
			var closed = FClosed[index];
			var helpers = FHelperPoints[index];
			double[] lengths;
			
			if (this.lengths[index] == null || this.lengths[index].Length != helpers.SliceCount + (closed ? 1 : 0))
			{
				lengths = new double[helpers.SliceCount + (closed ? 1 : 0)];
			}
			else
			{
				lengths = this.lengths[index];
			}
			
			if (helpers.SliceCount < 2)
			{
				FLength.Add(0);
				return lengths;
			}
			
			var totalLength = 0d;
			// When closed, the last step reads helpers[SliceCount], which spread indexing wraps to
			// the first point, adding the closing segment.
			for (var i = 0; i < helpers.SliceCount - (closed ? 0 : 1); i++)
			{
				lengths[i] = totalLength;
				totalLength += (helpers[i + 1] - helpers[i]).Length;
			}
			
			// Example: open points (0,0,0),(3,0,0),(3,4,0) give [0,3,7] and total 7.
			lengths[lengths.Length - 1] = totalLength;
			FLength.Add(totalLength);
			return lengths;
		}

		void Calc(double[] lengths, int helperIndex, int index)
		{
			var helpers = FHelperPoints[helperIndex];
			var inputs = FInput[helperIndex];			
			var totalLength = FLength[helperIndex];
			
			var pathIndex = FindIndex(lengths, inputs[index] * totalLength);						
			FOutputSlice.Add(pathIndex);
			FOutputPoints.Add(GetPoint(helpers, pathIndex, lengths.Length - 2));
		}

		double FindIndex(double[] lengths, double value)
		{			
			if (lengths.Length < 2)
			{
				return 0;
			}

			var i = 0;
			while (i < lengths.Length - 1)
			{
				i++;
				if (value < lengths[i])
				{
					break;
				}
			}
			
			// With [0,3,7], value 3.5 stops at i=2 and returns 1+(3.5-3)/4 = 1.125. Equal
			// neighbours (a zero-length segment) contribute fraction 0.
			return (i - 1) + (lengths[i] > lengths[i - 1] ? (value - lengths[i - 1]) / (lengths[i] - lengths[i - 1]) : 0);
		}

		Vector3D GetPoint(ISpread<Vector3D> helpers, double index, int lastSegment)
		{
			// Input 1 gives index 2 for three points; clamping to segment 1 with fraction 1
			// returns the end point instead of reading past it.
			var lowerIndex = Math.Min((int)Math.Floor(index), lastSegment);
			var fraction = index - lowerIndex;
			return helpers[lowerIndex] + (helpers[lowerIndex+1] - helpers[lowerIndex]) * fraction ;
		}
	}
}
