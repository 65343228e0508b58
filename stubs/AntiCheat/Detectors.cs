// Stand-in for Anti-Cheat Toolkit's detectors (CodeStage.AntiCheat.Detectors): they start and stay silent.
using System;

namespace CodeStage.AntiCheat.Detectors
{
	public static class ObscuredCheatingDetector
	{
		public static void StartDetection(Action callback) { }
	}

	public static class SpeedHackDetector
	{
		public static void StartDetection(Action callback) { }
	}
}
