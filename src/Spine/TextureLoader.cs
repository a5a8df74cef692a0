using System;

namespace Spine {

	/// <summary>
	/// Interface to implement usage of a TextureAtlas without Unity or Windows dependencies.
	/// </summary>
	public interface TextureLoader {
		/// <summary>Load the texture at the given path.</summary>
		void Load (AtlasPage page, String path);
		/// <summary>Unload the given texture.</summary>
		void Unload (Object texture);
	}
}
