// Stand-in for the vehicle physics asset's components that the statistics meter tunes: plain
// fields, every factor 1 by default. No physics is simulated.
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
	public class SurfaceMaterial
	{
		public float grip = 1;
	}

	public SurfaceMaterial[] physicMaterials = { new SurfaceMaterial(), new SurfaceMaterial(), new SurfaceMaterial(), new SurfaceMaterial() };
}

public class Axles : MonoBehaviour
{
	public class Axle
	{
		public float forwardGripFactor = 1;
	}

	public Axle frontAxle = new Axle();
	public Axle rearAxle = new Axle();
}

public class TouchScreenCarController : MonoBehaviour
{
	public float throttleInput;
	public float maxThrottleInForward = 1;
	public float maxThrottleInReverse = 1;
}
