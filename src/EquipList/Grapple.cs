/*
 * Fires a grappling hook from a hand slot toward the mouse, pins it where it lands with a chain of
 * jointed rigidbodies, draws the rope as a textured strip mesh and puts the item back in the hand
 * afterwards. proc starts a cast by launching a helper body whose GrappleHead calls set on impact;
 * set builds the joint chain and removes the helper. Update follows the far end each frame and
 * switches to Retract on button release or when a cast flies too far, then tears everything down.
 * State, ActPoint, Dir, Points and the saved hand parent are shared across these calls, and doMesh
 * rebuilds the mesh from them.
 */
using UnityEngine;

public class Grapple : Equippable
{
	public Sprite GrapHeadSpr2;
	public Sprite RopeSpr2;
	SpriteRenderer SR;
	/// <summary>
	/// World-space cast direction during a cast, then the hit point in the hit body's local space
	/// once set, so Update can follow a moving target.
	/// </summary>
	private Vector3 Dir;
	/// <summary>
	/// World position of the rope's far end: the helper head while casting, the contact point once
	/// set.
	/// </summary>
	Vector3 ActPoint;
	Transform Trnsfrm;
	Transform HeadTrnsfrm;

	Player Player;
	int HandI;
	string Bttn;
	/// <summary>
	/// InHand goes to Cast in proc, Cast to Set in set, Cast or Set to Retract, and Retract back to
	/// InHand in Update.
	/// </summary>
	enum States
	{
		InHand, Cast, Set, Retract
	}

	struct PointDat
	{
		public Transform Trnsfrm;
	}

	States State;
	public GameObject Hlpr;
	public GameObject Marker;
	Mesh Msh;
	/// <summary>
	/// Parent and local position the item had in the hand, restored when retraction completes.
	/// </summary>
	Transform HandTrans;
	Vector3 OldOffset;
	public Rigidbody Attached;
	Rigidbody Head;
	/// <summary>
	/// Rope markers made by set, index 0 nearest the hit point and the last nearest the player;
	/// null while no rope exists.
	/// </summary>
	PointDat[] Points;

	void Awake()
	{
		State = States.InHand;
		Trnsfrm = transform;
		SR = gameObject.GetComponent<SpriteRenderer>();
		// Rebuilt every frame by doMesh, so it is created once here and marked dynamic.
		Msh = new Mesh();
		GetComponentInChildren<MeshFilter>().mesh = Msh;
		Msh.MarkDynamic();
	}
	
	public override void  proc(Player plr, int handI, string bttn)
	{
		// Only the press frame starts a cast; the held button is then watched in Update through
		// Bttn.
		if(Input.GetButtonDown(bttn))
		{
			// The hand stays occupied until retraction finishes and sets Free back to true.
			plr.Hands[handI].Free = false;
			HandTrans = Trnsfrm.parent;
			OldOffset = Trnsfrm.localPosition;
			// Reparented to the player so the rope origin moves with it, a quarter unit above the
			// player's origin.
			Trnsfrm.parent = plr.Trnsfrm;
			Trnsfrm.localPosition = Vector3.up * 0.25f;
			Dir = (plr.MPos - Trnsfrm.position).normalized;
			// The launch point is 0.3 units along the direction toward MPos.
			ActPoint = Trnsfrm.position + Dir * 0.3f;
			Player = plr;
			HandI = handI;
			Bttn = bttn;
			// Update rope mesh to accout for changing local position
			updateRope();
			// Create helper body and fire at mouse
			GameObject hlpr = Instantiate(Hlpr, ActPoint, Quaternion.identity) as GameObject;
			Head = hlpr.GetComponent<Rigidbody>();
			// The helper is spawned with the identity rotation, so its relative axes match world
			// axes; scaling by mass keeps the launch speed the same whatever the helper's mass.
			Head.AddRelativeForce(Dir * 1500.0f * Head.mass);
			hlpr.GetComponent<GrappleHead>().Parent = this;
			State = States.Cast;
			SR.enabled = false;
			audio.Play();
		}
		
	}

	public void  set(Collision col)
	{
        // A second collision report must not rebuild the chain.
        if (State == States.Set)
        {
            return;
        }
        State = States.Set;
        ActPoint = col.contacts[0].point;
        Attached = col.rigidbody;
        // With a rigidbody the contact is stored in that body's local space for Update to track;
        // without one the point stays fixed in the world.
        if (Attached != null)
        {
            Dir = col.transform.InverseTransformPoint(ActPoint);
        }

        // Create rope chain
        const float len = 1.0f;
        const bool m = true, t = true;
        Vector3 diff = ActPoint - Trnsfrm.position;
        float dist = diff.magnitude;
        // One segment per started unit of distance: 3.4 units gives 4 segments of 0.85. At zero
        // distance there are no segments and no markers.
        int segCnt = Mathf.CeilToInt(dist / len); // how many segments
        // A, B and C are the bodies one, two and three links back toward the player; the first
        // marker links to the player.
        Rigidbody A = Player.rigidbody;
        Rigidbody B = null;
        Rigidbody C = null;
        Points = new PointDat[segCnt];
        float headSz = 0;
        // Half a segment length because headSz is zero, used as the anchor offset at each marker's
        // ends: 0.425 in the 4-segment example.
        float off = 0.5f * dist / segCnt - headSz * 0.5f;
        float off2half = 0;
        // Counts down, so markers are created from the player end (highest index) toward the hit
        // point (index 0).
        for (int i = segCnt; i-- > 0; )
        {
            // f centres each marker on its segment: with 4 segments, i = 3 sits 1/8 of the way to
            // the hit point and i = 0 sits 7/8 of the way.
            float f = 1.0f - ((float)i / segCnt + 0.5f / segCnt);
            var gm = Instantiate(Marker, Vector3.Lerp(Trnsfrm.position, ActPoint, f), Trnsfrm.rotation) as GameObject;
            Points[i].Trnsfrm = gm.transform;
            // doMesh reads the markers through their local positions under this item.
            gm.transform.parent = Trnsfrm;
            Rigidbody body = gm.GetComponent<Rigidbody>();
            CapsuleCollider cap = gm.GetComponent<CapsuleCollider>();
            cap.radius = 0.25f;
            // One segment plus a radius long, so neighbouring capsules overlap slightly.
            cap.height = dist / segCnt * 1.0f + cap.radius;
            if (i == 0)
            {
                var cfg = gm.AddComponent<ConfigurableJoint>();
                cfg.connectedBody = Attached = col.rigidbody;
                cfg.anchor = new Vector3(0, off, 0);
                cfg.xMotion = cfg.yMotion = ConfigurableJointMotion.Locked;
                Physics.IgnoreCollision(cap, col.collider);
            }
            int z2 = 1;
            // Runs once: locks each marker to the previous body in x and y, z being left at its
            // default, which forms the main rope link.
            while (z2-- > 0)
            {
                var cfg = gm.AddComponent<ConfigurableJoint>();
                cfg.connectedBody = A;
                cfg.autoConfigureConnectedAnchor = false;
                cfg.anchor = new Vector3(0, -off, 0);
                cfg.connectedAnchor = new Vector3(0, off, 0);
                cfg.xMotion = cfg.yMotion = ConfigurableJointMotion.Locked;
            }
            if (m)
            {
                if (B != null)
                {
                    var cfg = gm.AddComponent<ConfigurableJoint>();
                    cfg.connectedBody = B;
                    cfg.autoConfigureConnectedAnchor = false;
                    cfg.anchor = new Vector3(0, -off2half, 0);
                    if (B == Player.rigidbody)
                    {
                        cfg.connectedAnchor = Trnsfrm.localPosition;
                    }
                    else
                    {
                        cfg.connectedAnchor = new Vector3(0, off2half, 0);
                    }
                    cfg.xMotion = cfg.yMotion = ConfigurableJointMotion.Limited;
                    SoftJointLimit slim = new SoftJointLimit();
                    slim.limit = dist * 2 / segCnt * 1.020f - off2half * 2.0f;
                    cfg.linearLimit = slim;
                }
                // The second marker from the hit point also gets a limit of 1.5 segments to the
                // hit body.
                if (i == 1)
                {
                    var cfg = gm.AddComponent<ConfigurableJoint>();
                    cfg.autoConfigureConnectedAnchor = false;
                    cfg.anchor = new Vector3(0, off2half, 0);
                    cfg.connectedBody = Attached = col.rigidbody;

                    if (Attached != null)
                    {
                        cfg.connectedAnchor = col.transform.InverseTransformPoint(ActPoint);
                    }
                    else
                    {
                        cfg.connectedAnchor = ActPoint;
                    }
                    cfg.xMotion = cfg.yMotion = ConfigurableJointMotion.Limited;
                    SoftJointLimit slim = new SoftJointLimit();
                    slim.limit = dist * 1.5f / segCnt * 1.020f - off2half;
                    cfg.linearLimit = slim;
                }
            }
            if (t)
            {
                if (C != null)
                {
                    var cfg = gm.AddComponent<ConfigurableJoint>();
                    cfg.connectedBody = C;
                    cfg.autoConfigureConnectedAnchor = false;
                    cfg.anchor = new Vector3(0, -off, 0);
                    if (B == Player.rigidbody)
                    {
                        cfg.connectedAnchor = Trnsfrm.localPosition;
                    }
                    else
                    {
                        cfg.connectedAnchor = new Vector3(0, off, 0);
                    }
                    cfg.xMotion = cfg.yMotion = ConfigurableJointMotion.Limited;
                    SoftJointLimit slim = new SoftJointLimit();
                    slim.limit = dist * 3 / segCnt * 1.050f - off * 2.0f;
                    cfg.linearLimit = slim;
                }
                // The third marker from the hit point gets a limit of 2.5 segments × 1.05 less
                // half a segment to the hit body.
                if (i == 2)
                {
                    var cfg = gm.AddComponent<ConfigurableJoint>();
                    cfg.autoConfigureConnectedAnchor = false;
                    cfg.anchor = new Vector3(0, off, 0);
                    cfg.connectedBody = Attached = col.rigidbody;

                    if (Attached != null)
                    {
                        cfg.connectedAnchor = col.transform.InverseTransformPoint(ActPoint);
                    }
                    else
                    {
                        cfg.connectedAnchor = ActPoint;
                    }
                    cfg.xMotion = cfg.yMotion = ConfigurableJointMotion.Limited;
                    SoftJointLimit slim = new SoftJointLimit();
                    slim.limit = dist * 2.5f / segCnt * 1.050f - off;
                    cfg.linearLimit = slim;
                }
            }
            // Shifts the history so the next marker sees this one as A.
            C = B;
            B = A;
            A = body;
        }
        // The helper head is no longer needed once the chain exists.
        Destroy(Head.gameObject);
        Head = null;
	}
	
	public void  release()
	{
		if(State == States.Retract)
		{
			return;
		}
		// Only marks the state; Update performs the teardown.
		State = States.Retract;
	}

	/// <summary>
	/// Returns 2(x + u·dot(u, z − x)) − z with u = x − y; when u has unit length this is z
	/// reflected across the line through x along u.
	/// </summary>
	Vector2 mirror(Vector2 z, Vector2 x, Vector2 y)
	{
		var u = x - y;
		var v = z - x;
		var w = u * Vector2.Dot(u, v);
		var n = x + w;
		return n * 2 - z;
	}
	
	/// <summary>
	/// Cubic in x equal to B at 0 and C at 1 (a + b + c + d reduces to C), its shape pulled by the
	/// outer neighbours A and D; at 0.5 it gives a smoothed midpoint.
	/// </summary>
	Vector2 quad(Vector2 A, Vector2 B, Vector2 C, Vector2 D, float x)
	{
		var a = B;
		var b = (C + A) * 0.5f - B;
		var c = (A * -2.0f + C * 6.0f + B * -3.0f - D) * (1.0f / 6.0f);
		var d = -c - A * 0.5f + C * 0.5f;
		return d * x * x * x + b * x * x + c * x + a;
	}

	/// <summary>
	/// Quarter turn clockwise: (1, 0) becomes (0, −1).
	/// </summary>
	Vector2 perp(Vector2 a)
	{
		return new Vector2(a.y, -a.x);
	}
	
	/// <summary>
	/// Control point i of the rope in local 2D space. Even indices are real points: 0 is the start
	/// (0, y0) and i ≥ 2 reads Points[Points.Length − i/2], so with 4 markers (quadCnt 10) i = 2
	/// gives Points[3] and i = 8 gives Points[0]. Odd indices are curve midpoints between i − 1 and
	/// i + 1, except the last, which returns end.
	/// </summary>
	Vector2 _doMesh_Sub_GetP(int i, int quadCnt, float y0, Vector2 end)
	{
		if((i & 1) != 0)
		{
			if(i == quadCnt - 1)
			{
				return end;
			}
			// Neighbours at i ± 1 and i ± 3 are all even, so recursion goes only one level deep.
			var A = _doMesh_Sub_GetP(i - 1, quadCnt, y0, end);
			var C = _doMesh_Sub_GetP(i + 1, quadCnt, y0, end);
			if(Points == null)
			{
				return(A + C) * 0.5f - Vector2.up * (A - C).magnitude * 0.4f;
			}
			Vector2 AAA, DDD;
			if(i < quadCnt - 3)
			{
				DDD = _doMesh_Sub_GetP(i + 3, quadCnt, y0, end);
			}
			else
			{
				DDD = end;
			}
			if(i > 1)
			{
				AAA = _doMesh_Sub_GetP(i - 3, quadCnt, y0, end);
			}
			else
			{
				// The first midpoint has no point before A, so a substitute is built with mirror
				// from the far neighbour.
				AAA = A - mirror(DDD, C, A);
			}
			return quad(AAA, A, C, DDD, 0.5f);
		}
		else
		{
			if(i == 0)
			{
				return new Vector2(0, y0);
			}
			else
			{
				var pnt = Points[Points.Length - i / 2].Trnsfrm.localPosition;
				return new Vector2(pnt.x, pnt.y);
			}
		}
	}
	
	/// <summary>
	/// Builds a strip mesh in local space: vertex pairs along the rope from the origin to pnt0,
	/// then a head quad from pnt0 to the tip at (0, full). Pair p sits at vertices 2p and 2p + 1;
	/// the loop runs from the tip pair down to p = 0, carrying the previous centre point and a
	/// running side direction from pair to pair.
	/// </summary>
	void  doMesh()
	{
		// Turns the item so its local up points at ActPoint; the rope and head are laid out along
		// local y.
		Trnsfrm.rotation = Quaternion.LookRotation(Vector3.forward, (ActPoint - Trnsfrm.position).normalized);
		var dist = Vector3.Distance(Trnsfrm.position, ActPoint);
		int segs = 2;
		if(Points != null)
		{
			segs += Points.Length * 2;
		}
		// Two vertices for each of segs + 2 pairs: with 4 markers segs is 10, giving 24 vertices
		// and 60 triangle indices.
		int vertCnt = (segs - 1) * 2 + 2 + 4;
		int trisCnt = segs * 2 * 3;
		var verts = new Vector3[vertCnt];
		var normals = new Vector3[vertCnt];
		var uvs = new Vector2[vertCnt];
		var tris = new int[trisCnt];
		for(int i = segs; i-- > 0; )
		{
			int j = i * 2;
			int h = i * 6;
			// For the last i, j jumps by 2 so this quad joins pairs segs and segs + 1, the head;
			// pairs segs − 1 and segs both sit on pnt0, so no quad joins them.
			if(i == segs - 1)
			{
				j += 2;
			}
			tris[h + 0] = j + 0;
			tris[h + 1] = j + 2;
			tris[h + 2] = j + 1;
			tris[h + 3] = j + 2;
			tris[h + 4] = j + 3;
			tris[h + 5] = j + 1;
		}
		var tts = GrapHeadSpr2.texture;
		float w = tts.width, h2 = tts.height;
		// The tip is 0.1 beyond the hit point; hed is one head-sprite height, in texture-relative
		// units, back from the tip.
		float full = dist + 0.1f;
		float hed = full - GrapHeadSpr2.rect.height / h2;
		float ifrom = 0;
		Vector2 pnt0;
		Vector2 perp0;
		if(Points != null)
		{
			var pnt = Points[0].Trnsfrm.localPosition;
			pnt0 = new Vector2(0, full) - new Vector2(-pnt.x, full - pnt.y).normalized * (GrapHeadSpr2.rect.height / h2);
			perp0 = perp(pnt0 - new Vector2(0, full)).normalized;
		}
		else
		{
			pnt0 = new Vector2(0, hed);
			perp0 = -Vector2.right;
		}
		float uvOff = 0;
		Vector2 prevPnt = pnt0;
		// Walks pairs from the tip (p = segs + 1) down to the origin (p = 0).
		for(int p = segs + 2; p-- > 0; )
		{
			int k = p * 2;
			if(p >= segs)
			{
				var spr = GrapHeadSpr2;
				var rect = spr.textureRect;
				float y;
				Vector2 pnt;
				Vector2 b, a;
				if(p == segs)
				{
					y = rect.yMin / h2;
					pnt = prevPnt;
					prevPnt = _doMesh_Sub_GetP(p - 1, segs, ifrom, pnt0);
					// Edges land at ± rect width over texture width from the centre line: a
					// 32-pixel rect on a 256-pixel texture puts them 0.125 either side.
					a = pnt + (perp0 * ((rect.xMin / w) - rect.center.x / w) * 2.0f);
					b = pnt + (perp0 * ((rect.xMax / w) - rect.center.x / w) * 2.0f);
					// Averaging the side direction with the new segment's normal makes consecutive
					// pairs turn gradually at bends.
					perp0 = (perp0 + perp(prevPnt - pnt).normalized).normalized;
				}
				else
				{
					y = rect.yMax / h2;
					pnt = Vector2.zero;
					pnt.y = full;
					a = pnt + (perp0 * ((rect.xMin / w) - rect.center.x / w) * 2.0f);
					b = pnt + (perp0 * ((rect.xMax / w) - rect.center.x / w) * 2.0f);
				}
				verts[k + 0] = new Vector3(a.x, a.y, 0);
				verts[k + 1] = new Vector3(b.x, b.y, 0);
				uvs[k + 0] = new Vector2(rect.xMin / w, y);
				uvs[k + 1] = new Vector2(rect.xMax / w, y);
			}
			else
			{
				var spr = RopeSpr2;
				var rect = spr.textureRect;
				var uvfrom = uvOff;
				var pnt = prevPnt;
				// p = 0 is the origin pair and has no further point to look toward.
				if(p != 0)
				{
					prevPnt = _doMesh_Sub_GetP(p - 1, segs, ifrom, pnt0);
					perp0 = (perp0 + perp(prevPnt - pnt).normalized).normalized;
				}
				
				var a = pnt + (perp0 * ((rect.xMin / w) - rect.center.x / w) * 2.0f);
				var b = pnt + (perp0 * ((rect.xMax / w) - rect.center.x / w) * 2.0f);
				verts[k + 0] = new Vector3(a.x, a.y, 0);
				verts[k + 1] = new Vector3(b.x, b.y, 0);
				uvs[k + 0] = new Vector2(rect.xMin / w, uvfrom);
				uvs[k + 1] = new Vector2(rect.xMax / w, uvfrom);
				// The v coordinate advances by each point's distance from the local origin.
				uvOff += pnt.magnitude;
			}
			normals[k + 0] = new Vector3(0, 0, -1);
			normals[k + 1] = new Vector3(0, 0, -1);
		}
		// Vertices are assigned before triangles so the new indices refer to vertices that exist.
		Msh.vertices = verts;
		Msh.uv = uvs;
		Msh.triangles = tris;
	}
	
	void  updateRope()
	{
		doMesh();
	}

	void  Update()
	{
		// Nothing to track while the item is in the hand.
		if(State == States.InHand)
		{
			return;
		}
		// Releasing the button retracts from either Cast or Set.
		if(State != States.Retract && Input.GetButtonUp(Bttn))
		{
			release();
		}
		switch(State)
		{
		case States.InHand:
			break;
		case States.Cast:
			ActPoint = Head.transform.position;
			// A cast more than 14 units from the item is abandoned; the squared test compares
			// against 196.
			if((ActPoint - Trnsfrm.position).sqrMagnitude > 14 * 14)
			{
				State = States.Retract;
			}
			break;
		case States.Set:
			if(Attached != null)
			{
				// Follows a moving hit body through the local point saved in set.
				ActPoint = Attached.transform.TransformPoint(Dir);
			}
			break;
		case States.Retract:
			Dir = Trnsfrm.position - ActPoint;
            Dir = Vector3.zero;
			// Dir is zeroed just above, so this branch runs on the first Retract frame.
			if(Dir.sqrMagnitude < 1.0f)
			{
				// After an abandoned cast the helper head still exists and is removed here.
				if(Head != null)
				{
					Destroy(Head.gameObject);
				}
				Head = null;
				if(Points != null)
				{
					foreach(PointDat i in Points)
					{
						// Destroying the markers also removes the joints they carry.
						Destroy(i.Trnsfrm.gameObject);
					}
					Points = null;
				}
				SR.enabled = true;
				State = States.InHand;
				Player.Hands[HandI].Free = true;
				Msh.Clear();
				// Back under the hand, where proc found the item.
				Trnsfrm.parent = HandTrans;
				Trnsfrm.localPosition = OldOffset;
				return;
			}
			Dir.Normalize();
			break;
		}
		// Rebuilt every frame while the rope is out so the mesh follows the markers.
		updateRope();
	}
}
