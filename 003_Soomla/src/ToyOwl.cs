using UnityEngine;

// Token: 0x020007F3 RID: 2035
public class ToyOwl : MonoBehaviour, ITouchable
{
	// Token: 0x060026B9 RID: 9913 RVA: 0x00136238 File Offset: 0x00134438
	public virtual void OnTouch(TouchInfo _touch)
	{
		this.touch = _touch;
		this.dragging = true;
		this.rb.useGravity = false;
		this.toyOwlCollider.sharedMaterial = null;
		this.interestTimer = 5f;
		if (this.offset)
		{
			this.pivotTransform.localPosition = Vector3.zero;
			base.transform.position += base.transform.up * this.offsetY;
		}
	}

	// Token: 0x060026BA RID: 9914 RVA: 0x001362C4 File Offset: 0x001344C4
	private void OnCollisionStay(Collision collision)
	{
		if (this.dragging)
		{
			return;
		}
		if (collision.gameObject.CompareTag("Bottom"))
		{
			Vector3 velocity = this.rb.velocity;
			velocity.z = 0f;
			this.rb.velocity = velocity;
			Vector3 position = this.rb.position;
			position.z = this.lastZ;
			this.rb.position = position;
		}
	}

	// Token: 0x060026BB RID: 9915 RVA: 0x00136340 File Offset: 0x00134540
	private void OnCollisionEnter(Collision collision)
	{
		if (this.dragging)
		{
			return;
		}
		if (collision.gameObject.CompareTag("Bottom"))
		{
			Vector3 velocity = this.rb.velocity;
			velocity.z = 0f;
			this.rb.velocity = velocity;
			Vector3 position = this.rb.position;
			position.z = this.lastZ;
			this.rb.position = position;
		}
	}

	// Token: 0x060026BC RID: 9916 RVA: 0x001363BC File Offset: 0x001345BC
	private void Update()
	{
		if (!this.dragging)
		{
			if (this.interestTimer > 0f)
			{
				this.interestTimer -= Time.deltaTime;
			}
			return;
		}
		if (this.touch.touch.phase == TouchPhase.Ended || this.touch.touch.phase == TouchPhase.Canceled)
		{
			this.touch = null;
			this.dragging = false;
			this.rb.useGravity = true;
			this.toyOwlCollider.sharedMaterial = this.pMat;
			if (this.offset)
			{
				this.pivotTransform.localPosition = Vector3.up * this.offsetY;
				base.transform.position -= base.transform.up * this.offsetY;
			}
		}
	}

	// Token: 0x060026BD RID: 9917 RVA: 0x00136494 File Offset: 0x00134694
	private void FixedUpdate()
	{
		this.lastZ = this.rb.position.z;
		if (!this.dragging)
		{
			return;
		}
		Vector3 pos = this.touch.pos;
		pos.z = base.transform.position.z;
		this.rb.velocity = (pos - base.transform.position) * 20f;
	}

	// Token: 0x04002BB8 RID: 11192
	public Rigidbody rb;

	// Token: 0x04002BB9 RID: 11193
	public Collider toyOwlCollider;

	// Token: 0x04002BBA RID: 11194
	public PhysicMaterial pMat;

	// Token: 0x04002BBB RID: 11195
	public Transform pivotTransform;

	// Token: 0x04002BBC RID: 11196
	public float offsetY;

	// Token: 0x04002BBD RID: 11197
	public bool offset;

	// Token: 0x04002BBE RID: 11198
	private TouchInfo touch;

	// Token: 0x04002BBF RID: 11199
	private bool dragging;

	// Token: 0x04002BC0 RID: 11200
	private float lastZ;

	// Token: 0x04002BC1 RID: 11201
	public float interestTimer;
}
