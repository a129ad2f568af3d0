/*
 * Walks an enemy along the ground, turning back at edge markers or when stuck. Collision callbacks
 * feed ground contacts into a CachedContact. Each FixedUpdate folds them into one normal, velocity
 * and friction, and procFeet pushes the body along that surface. dieMF sets IsDead, which halts
 * the walking and the marker turns.
 */
using UnityEngine;

public class Koomba : EnemyCmmn
{
	/// <summary>
	/// Number of FixedUpdate samples in the rolling sum used to detect being stuck.
	/// </summary>
	private const int AvgOver = 35;

	private Rigidbody	Body;
	private Animator	Anim;
	private Transform	Trnsfrm;

	public TriggerHelper GroundCheck;

	private float Step				= 0.8f;
	private float LStep;
	private float Dir				= -1;
	private float FootSpeed			= 12;
	private float MaxFMod;

	private float LastDV;

	private float[] AVels			= new float[AvgOver];
	private float AvgVel;
	private int AvgI;
	private float StuckTimer;
	private float FlipTimer;

	private CachedContact GroundContact_Flat = new CachedContact();

	[HideInInspector]
	public bool IsDead;

	private void Awake()
	{
		Trnsfrm		= transform;
		Body		= rigidbody; 
		Anim		= GetComponent<Animator>();
		Anim.StopPlayback();
	}

	private void Update()
	{
	}

	private void OnCollisionEnter(Collision col)
	{
		//Loop through contacts and collect ground contacts
		foreach (var Cont in col.contacts)
		{
			Vector3 N = Cont.normal;
			Vector3 O = Vector3.zero;
			if (col.rigidbody)
			{
				// This is the other body's velocity at the contact, so walking is measured
				// relative to moving ground.
				O = col.rigidbody.GetRelativePointVelocity(col.transform.InverseTransformPoint(Cont.point));
			}

			// Only normals within about 49 degrees of straight up count as ground.
			if (N.y > 0.65f)
			{
				GroundContact_Flat.add(N, O, col.collider.material.dynamicFriction);
			}
		}
	}

	private void OnCollisionStay(Collision col)
	{
		OnCollisionEnter(col);
	}

	private void procFeet(ref CachedContact cnt, float h)
	{
		float SMod		=1;
		// A stride happens at most once per Step seconds. On that frame the force cap is ten times
		// larger; on other frames the target speed is cut to a tenth.
		if (Time.time - LStep > Step)
		{
			LStep		= Time.time;
			Anim.SetTrigger("Step");
			SMod		= 10;
		}
		else
		{
			h			*= 0.1f;
		}

		Body.useGravity = false;
		var Grav		= Vector3.down * 4;
		// This is the surface tangent; for flat ground (0,1,0) it is (1,0,0), so Dir -1 walks
		// toward negative x.
		Vector3 Tg		= new Vector3(cnt.Norm.y, -cnt.Norm.x, 0);
		// This is the acceleration needed to reach the ground's speed plus h*FootSpeed along the
		// tangent, after allowing for this step's gravity.
		float DV		= (Vector3.Dot(Tg, cnt.Vel) + h * FootSpeed) - Vector3.Dot(Tg, Body.velocity) - Vector3.Dot(Tg, Grav) * Time.deltaTime;
				DV		/= Time.deltaTime;
		float TDV		= Mathf.Clamp(DV, -1, 1);

		LastDV			+= (TDV - LastDV) * Time.deltaTime;
		// The cap scale is 1 when LastDV and TDV are both 1 and 0 when they are opposite, which
		// softens sudden reversals.
		MaxFMod			= 0.5f + LastDV * TDV * 0.5f;

        float MF        = 25 * MaxFMod * SMod;
		float FMod		= Mathf.Clamp(DV, -MF, MF);
		Body.AddForce(Tg * FMod + Grav);

		//Rotate to face normal
		Quaternion NRot	= Quaternion.LookRotation(Trnsfrm.forward, cnt.Norm);
		Body.MoveRotation(Quaternion.Lerp(Body.rotation, NRot, 0.1f));
    }

	private void FixedUpdate()
	{
        if (IsDead)
        {
            return;
        }
		//Check for empty normal and set new direction
		bool Impact = true;
		bool CanJump = false;
		GroundContact_Flat.update(ref Impact, ref CanJump);

		// The enemy walks only when fresh contacts exist and GroundCheck also reports ground.
		CanJump		&= GroundCheck.check();

		Body.useGravity = true;

		//Adjust feet
		if (CanJump)
		{
			if (GroundContact_Flat.Reference > 0)
			{
				procFeet(ref GroundContact_Flat, Dir);
			}

			//Check stuck
			AvgI = (AvgI + 1) % AvgOver;
			// This updates the running sum of the last 35 x velocities in place. It is stuck if
			// the sum stays under 30 (average below about 0.86) for over a second.
			AvgVel -= AVels[AvgI] - (AVels[AvgI] = Body.velocity.x);
			if (Mathf.Abs(AvgVel) < 30)
			{
				if ((StuckTimer += Time.deltaTime) > 1)
				{
					flip();
				}
			}
			else
			{
				StuckTimer = 0;
			}
		}
	}

	public void marker(string nm)
	{
        if (IsDead)
        {
            return;
        }
		if (nm == "EdgeMarker")
		{
			flip();
		}
	}

	private void flip()
	{
		// Calls within 0.5 s of the last flip are ignored, so a marker and the stuck check cannot
		// flip twice in a row.
		if (Time.time - FlipTimer < 0.5f)
		{
			return;
		}

		Dir = -Dir;
		// Turns the enemy 180 degrees about its current up axis.
		Trnsfrm.rotation = Quaternion.LookRotation(-Trnsfrm.forward, Trnsfrm.up);
		StuckTimer = 0;
		FlipTimer = Time.time;
	}

    public void dieMF(Vector3 src)
    {
        // The force is applied before the IsDead check, so an enemy that is already dead still
        // gets knocked.
        Body.AddExplosionForce(500, src, 100);

        if (IsDead)
        {
            return;
        }
        
        Body.useGravity = true;
        IsDead = true;
        Anim.SetBool("Dead", true);

        ( GetComponent<LobProjectile>() ).enabled = false;

        var GO = gameObject;
        // The GameObject is captured in a local and handed to DelayedDelegates with a 1.5 delay
        // for destruction.
        DelayedDelegates.Add(1.5f, () => {
            Destroy(GO);
        });
    }

	private struct CachedContact
	{
		/// <summary>
		/// Set to 3 by each update that had contacts and lowered by one on each update without
		/// them.
		/// </summary>
		public int Reference;

		public Vector3 Norm
		{
			get;
			private set;
		}

		public Vector3 Vel
		{
			get;
			private set;
		}

		public float Friction
		{
			get;
			private set;
		}

		private Vector3 N_Norm;
		private float N_Friction;
		private float N_Count;
		private Vector3 N_Vel;

		public void add(Vector3 n, Vector3 v, float fric)
		{
			N_Norm += n;
			// Squared friction weights the velocity average. Friction is then reported as the root
			// mean square of the friction values.
			fric *= fric;
			N_Friction += fric;
			N_Vel += v * fric;
			++N_Count;
		}

		/// <summary>
		/// Consumes the sums gathered since the last call and resets them. canJump becomes true
		/// only when new contacts arrived.
		/// </summary>
		public void update(ref bool impact, ref bool canJump)
		{
			if (N_Norm != Vector3.zero)
			{
				Norm = N_Norm.normalized;
				Friction = Mathf.Sqrt(N_Friction / N_Count);

				Vel = N_Vel / N_Friction;

				if (Reference > 0)
				{
					impact = false;
				}

				Reference = 3;
				N_Friction = 0;
				N_Vel = N_Norm = Vector3.zero;
				N_Count = 0;

				canJump = true;
			}
			else
			{
				if (Reference > 0)
				{
					--Reference;
				}
				impact = false;
		  	}
		}
	}
}
