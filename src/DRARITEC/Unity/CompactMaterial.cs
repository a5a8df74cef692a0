/*
 * Adds a shader to the stored texture and builds a new Material with that shader and a freshly
 * loaded main texture on each call.
 */
using UnityEngine;

namespace DRARITEC.Unity
{
	public class CompactMaterial : CompactTexture
	{
		public CompactMaterial()
		{
		}

		[SerializeField]
		private Shader _shader;

		public Shader Shader
		{
			get { return _shader; }
			set { _shader = value; }
		}

		public Material LoadMaterial()
		{
			return new Material(_shader)
			{
				mainTexture = LoadTexture()
			};
		}
	}
}
