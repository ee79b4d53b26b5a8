/*
 * Parses test group names into the TestGroup enum, including the active one reported by
 * FluxManager; unknown names throw.
 */
using FluxCore;
using System;
using UnityEngine;

namespace Match3 {
	public class TestGroupUtility {
		public static TestGroup FromString(string group) {
			return (TestGroup) System.Enum.Parse(typeof(TestGroup), group);
		}

		public static TestGroup GetActiveTestGroup() {
			return TestGroupUtility.FromString(SingletonComponent<FluxManager>.Instance.getTestGroup());
		}
	}
}
