/*
 * Exposes one event whose handlers receive a string.
 */
using System;

namespace DRARITEC.Market
{
	public interface IOpenUrl
	{
		event Action<string> OpenUrlCallback;
	}
}
