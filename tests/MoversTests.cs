using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MoversTests
{
	readonly ITestOutputHelper log;
	public MoversTests (ITestOutputHelper log) { this.log = log; }

	[Fact]
	public void Scratch ()
	{
		TestHost.Begin ();
		EngineHost.RegisterScene (20, "Movers", () => Scenes.BuildLevel (2));
		TestHost.Load (20);
		for (int i = 0; i < 10; i++) {
			TestHost.Run (1f);
			Camera c = Camera.main;
			log.WriteLine (i + " lock=" + CameraTopDownRotator.Get ().levelStartLock + " cam=" + c.transform.position + " eul=" + c.transform.eulerAngles + " p(-3,2,-3)=" + c.WorldToScreenPoint (new Vector3 (-3, 2, -3)) + " p0=" + c.WorldToScreenPoint (new Vector3 (0, 2, 0)));
		}
		log.WriteLine (TestHost.Output);
	}
}
