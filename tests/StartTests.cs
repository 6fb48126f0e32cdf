using System.IO;
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void A1_VersionIsReadAndTheGameSceneLoads () {
		Management m = Game.Launch ();
		Assert.Equal ("1.0.0", VersionNumberHandler.GetVersion ());
		Assert.Equal ("main", VersionNumberHandler.GetBranch ());
		Assert.True (m.gameStateHandler.CheckIfInMapMode ());
	}
}
