// Placeholders of the engine's (UnityEngine's) built-in components and assets, until their stand-ins are written.
namespace UnityEngine
{
	public partial class Renderer : Component { }
	public partial class MeshRenderer : Renderer { }
	public partial class Collider : Component { }
	public partial class BoxCollider : Collider { }
	public partial class Collider2D : Behaviour { }
	public partial class BoxCollider2D : Collider2D { }
	public partial class CircleCollider2D : Collider2D { }
	public partial class Animation : Behaviour { }
	public partial class AudioSource : Behaviour { }
	public partial class AudioClip : Object { }
	public partial class Camera : Behaviour { }
	public partial class ParticleSystem : Component { }
	public partial class Rigidbody : Component { }
	public partial class Material : Object { }
	public partial class Texture : Object { }
}
