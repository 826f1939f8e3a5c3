/*
 * Base for one ad network adapter. Every method returns false until overridden, and Publi reads
 * true as ready, loaded or shown.
 */
using UnityEngine;

namespace Belnoren
{
	public class PubliNetwork : MonoBehaviour
	{

		
		public virtual bool Initialize()
		{
			return false;
		}
		
		public virtual bool VideoReady()
		{
			return false;
		}
		
		public virtual bool InterstitialReady()
		{
			return false;
		}
		public virtual bool LoadInterstitial()
		{
			return false;
		}
		public virtual bool ShowInterstitial()
		{
			return false;
		}
		public virtual bool ShowVideo()
		{
			return false;
		}
		
	}
}
