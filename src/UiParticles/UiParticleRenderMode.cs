/*
 * Lists the three modes a UI particle can be rendered in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UiParticles
{
    public enum UiParticleRenderMode { Billboard, StreachedBillboard, Mesh }
}
