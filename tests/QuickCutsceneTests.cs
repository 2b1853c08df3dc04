using QuickCutscene.Utils;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class QuickCutsceneTests
{
	[Fact]
	public void J33_BezierCurvesRunFromStartToEnd()
	{
		Vector3 s = new Vector3(0, 0, 0), c = new Vector3(2, 4, 0), e = new Vector3(4, 0, 0);
		Assert.Equal(s, QCBezier.Bezier2(0f, s, c, e));
		Assert.Equal(e, QCBezier.Bezier2(1f, s, c, e));
		Assert.Equal(new Vector3(2, 2, 0), QCBezier.Bezier2(0.5f, s, c, e));
		Vector3 c2 = new Vector3(4, 4, 0);
		Assert.Equal(s, QCBezier.Bezier3(0f, s, c, c2, e));
		Assert.Equal(e, QCBezier.Bezier3(1f, s, c, c2, e));
		Assert.Equal(new Vector3(2.75f, 3, 0), QCBezier.Bezier3(0.5f, s, c, c2, e));
	}
}
