// Stand-in for Firebase's Firebase.FirebaseApp dependency check (SDK not available): Available, answered on the next engine frame.
using System;
using UnityEngine;

namespace Firebase
{
	public enum DependencyStatus { Available, UnavailableOther }

	public static class FirebaseApp
	{
		public static DependencyTask CheckAndFixDependenciesAsync()
		{
			return new DependencyTask();
		}
	}

	// Stands in for Task<DependencyStatus>: the continuation runs on the main thread on the next frame, not on a pool thread.
	public class DependencyTask
	{
		public DependencyStatus Result { get { return DependencyStatus.Available; } }

		public void ContinueWith(Action<DependencyTask> continuation)
		{
			Engine.NextFrame(() =>
			{
				Debug.Log("[Firebase] dependencies " + Result);
				continuation(this);
			});
		}
	}
}
