/*
 * PubliNetwork subclass whose only addition is a static instance field.
 */
using UnityEngine;

namespace Belnoren
{
	public class Publi_Test : PubliNetwork
	{
		public static Publi_Test instance;

	}
}
