/*
 * After each level load, forces a full garbage collection, waits for pending finalizers, then
 * collects again to reclaim objects released by those finalizers.
 */
using System;
using UnityEngine;

public class GCCollectService : MonoBehaviour
{
	public GCCollectService() {
	}

	public void OnLevelWasLoaded(int level){
		RunGCCollect();
	}

	private void RunGCCollect(){
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
	}
}
