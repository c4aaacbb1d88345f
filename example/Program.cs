// Does the host's part: fills the pins from standard input, one path a line, evaluates, prints the outputs.
using System;
using System.Globalization;
using System.Linq;
using VVVV.Nodes;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VMath;

// Invariant culture makes parsing and the G15 output use a dot for decimals on any locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
var node = new PathVectorsNode
{
	FHelperPoints = new Spread<ISpread<Vector3D>>(),
	FInput = new Spread<ISpread<double>>(),
	FClosed = new Spread<bool>(),
	FOutputPoints = new Spread<Vector3D>(),
	FOutputSlice = new Spread<double>(),
	FLength = new Spread<double>()
};
string line;
while ((line = Console.ReadLine()) != null)
{
	// Fields are split by '|': space-separated x,y,z points, space-separated inputs, then the
	// closed flag, as in "0,0,0 3,0,0 3,4,0 | 0 0.65 1 | false".
	var parts = line.Split('|');
	var points = parts[0].Trim().Split(' ').Select(p => p.Split(',').Select(double.Parse).ToArray());
	node.FHelperPoints.Add(new Spread<Vector3D>(points.Select(c => new Vector3D(c[0], c[1], c[2])).ToArray()));
	node.FInput.Add(new Spread<double>(parts[1].Trim().Split(' ').Select(double.Parse).ToArray()));
	node.FClosed.Add(bool.Parse(parts[2].Trim()));
}
// Evaluates once after input ends, so every row's path, inputs and flag are already in the pins.
node.Evaluate(0);
for (var i = 0; i < node.FLength.SliceCount; i++)
{
	Console.WriteLine($"Length {node.FLength[i]:G15}");
}
for (var i = 0; i < node.FOutputSlice.SliceCount; i++)
{
	var p = node.FOutputPoints[i];
	// The slice and the point at the same index form one sample.
	Console.WriteLine($"OutputSlice {node.FOutputSlice[i]:G15}  OutputPoints {p.x:G15}, {p.y:G15}, {p.z:G15}");
}
