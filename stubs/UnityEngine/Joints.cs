// Stand-in for Unity's joints (UnityEngine), plain: a joint whose three linear motions are
// Locked keeps its body where it sits in the connected body's frame (three angular motions
// Locked keep its turn too). Kinematic bodies are left to their transform and only give the pose.
namespace UnityEngine
{
	public partial class Joint
	{
		Rigidbody m_heldTo;
		Vector3 m_heldPos;
		Quaternion m_heldRot;

		internal virtual bool LinearLocked { get { return false; } }
		internal virtual bool AngularLocked { get { return false; } }

		/// after the step: put a moving body back at the pose it had against the connected body
		internal void Hold(Rigidbody body)
		{
			if (connectedBody == null) { m_heldTo = null; return; }
			Transform c = connectedBody.transform, t = transform;
			if (body.isKinematic || m_heldTo != connectedBody)
			{
				m_heldTo = connectedBody;
				m_heldPos = c.InverseTransformPoint(t.position);
				m_heldRot = Quaternion.Inverse(c.rotation) * t.rotation;
				return;
			}
			if (LinearLocked) { t.position = c.TransformPoint(m_heldPos); body.velocity = connectedBody.velocity; }
			if (AngularLocked) { t.rotation = c.rotation * m_heldRot; body.angularVelocity = connectedBody.angularVelocity; }
		}
	}

	public partial class ConfigurableJoint
	{
		internal override bool LinearLocked
		{
			get { return xMotion == ConfigurableJointMotion.Locked && yMotion == ConfigurableJointMotion.Locked && zMotion == ConfigurableJointMotion.Locked; }
		}
		internal override bool AngularLocked
		{
			get { return angularXMotion == ConfigurableJointMotion.Locked && angularYMotion == ConfigurableJointMotion.Locked && angularZMotion == ConfigurableJointMotion.Locked; }
		}
	}
}
