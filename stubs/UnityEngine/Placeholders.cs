// Placeholders of the engine's (UnityEngine's) built-in components, until their stand-ins are written.
namespace UnityEngine
{
	public class Renderer : Component { }
	public class Collider : Component { }
	public class Collider2D : Behaviour { }
	public class Animation : Behaviour { }
	public class AudioSource : Behaviour { }
	public class Camera : Behaviour { }
	public class ParticleSystem : Component { }
	public class Rigidbody : Component { }
}
