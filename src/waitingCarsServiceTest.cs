/*
 * Once waitingCars exists, registers six id/value pairs, round-trips the service through its test
 * serializer, drains pending notify ids, then sets test_end so it runs once.
 */
using UnityEngine;

public class waitingCarsServiceTest : MonoBehaviour
{
	private bool test_end;

	void Update ()
	{
		if (test_end) return;
		
		var svc = GARRIREXRacing.service.waitingCars;
		if (svc == null) return;
		svc.Register(11, 30);
		svc.Register(2, 50);
		svc.Register(13, 0);
		svc.Register(4, 20);
		svc.Register(1, 0);
		svc.Register(10, 60);

		var sz = svc.testSerialize();
		svc.testDeserialize(sz);
		
		int id;
		while (svc.TryGetNotifyHaveID(out id))
			svc.RemoveNotified();
		
		this.test_end = true;
	}
}
