// Members of the engine's built-in classes that the After Effects stand-in needs.
namespace UnityEngine
{
	public partial class Renderer
	{
		/// <summary>Whether the renderer draws.</summary>
		public bool enabled { get; set; } = true;
	}
}
