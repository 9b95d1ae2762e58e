// Stand-in for Unity 4's cloth components (UnityEngine): Cloth and SkinnedCloth hold their settings; nothing is simulated.
namespace UnityEngine
{
	public struct ClothSkinningCoefficient
	{
	}

	public class Cloth : Component
	{
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public float bendingStiffness = 1f, stretchingStiffness = 1f, damping, thickness = 0.2f;
		public bool useGravity = true, selfCollision;
	}

	public class SkinnedCloth : Cloth
	{
		public ClothSkinningCoefficient[] coefficients = new ClothSkinningCoefficient[0];
		public float worldVelocityScale = 0.5f, worldAccelerationScale = 1f;
		public void SetEnabledFading(bool enabled, float interpolationTime = 0.5f) { this.enabled = enabled; }
	}
}
