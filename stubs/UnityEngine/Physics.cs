// Stand-in for the Unity engine's Physics: ray casts against the enabled box colliders of active
// scene objects (the "Ignore Raycast" layer 2 excepted, as by default in the engine).
namespace UnityEngine
{
	public class Physics
	{
		public static bool Raycast(Ray ray, float distance)
		{
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (go.layer == 2)
				{
					continue;
				}
				foreach (Component component in go._components)
				{
					if (component is Collider collider && collider.Raycast(ray, out RaycastHit _, distance))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
