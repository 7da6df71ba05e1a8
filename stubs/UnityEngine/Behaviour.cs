// Stand-in for the Unity engine: UnityEngine.Behaviour, a component that can be enabled or disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool m_Enabled = true;

		// Turning it on or off calls OnEnable/OnDisable when its GameObject is active, as the engine does.
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				PlayerLoop.EnabledChanged(this);
			}
		}
	}
}
