/*
 * Drives a physics-based player. Update reads crouch, buffered jump input, the mouse aim point and
 * hand input, and handles dropping through platforms. Collision callbacks sort contact normals
 * into flat and sloped ground accumulators, and FixedUpdate turns them into grounded state, foot
 * traction forces, facing and jumps. Each hand holds an equipped item, swapped after a delay
 * through DelayedDelegates. die hands control to GameController, lets the body tumble and reloads
 * the level.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    // options
    private float MoveForce = 200f;
    private float MaxSpeed = 6f;
    public float JumpForce = 400f;
    /// <summary>
    /// Base walking speed; FootSpeed is rebuilt from it each frame, at 0.4×, so 3.2, while
    /// crouching.
    /// </summary>
    private float _FootSpeed = 8f;

    public bool IfLimitBacktrack = true;

    public GameObject[] Items;
    private float FootSpeed;

    public TriggerHelper GroundCheck;

    public Transform RightHand, LeftHand;

    private Collider platform = null;

    #region state
    /// <summary>
    /// Jump button with a 0.15 s press buffer, 0.5 s between jumps and up to 0.75 s of extra force
    /// while held.
    /// </summary>
    public PressHelper JumpHlpr = new PressHelper("Jump", 0.15f, 0.5f, 0.75f, -1);
    [HideInInspector]
    public Animator Anim;
    [HideInInspector]
    public Rigidbody Body;

    [HideInInspector]
    public Transform Trnsfrm { get; private set; }
    /// <summary>
    /// Mouse position projected onto the z = 0 plane; it keeps its last value when the ray doesn't
    /// point into +z.
    /// </summary>
    [HideInInspector]
    public Vector3 MPos { get; private set; }

    private bool FacingRight = true;
    private bool Crouched = false;

    public Transform Display;

    Vector3 JumpDir;
    /// <summary>
    /// Time of the last physics step where ground contact newly appeared; jumps wait 0.1 s after
    /// it.
    /// </summary>
    float LastGroundImpact = 0;

    /// <summary>
    /// Rigidbody of the last contact that had one. It is cleared each FixedUpdate unless procFeet
    /// parented the player to it.
    /// </summary>
    Rigidbody Platform;

    /// <summary>
    /// Flat holds normals with y &gt; 0.85 and Jumpable holds normals with y between 0.35 and 0.85.
    /// </summary>
    CachedContact GroundContact_Flat = new CachedContact();
    CachedContact GroundContact_Jumpable = new CachedContact();

    float MaxFMod = 0f, LastDV = 0f;

    [System.Serializable]
    public struct Hand
    {
        GameObject CurrentType, DesiredType;
        Equippable Current;
        public bool Free;
        string Button;

        Transform Base;

        public void init(Transform b, string key) { Free = true; Base = b; Button = key; }

        public void update(Player plr, int i)
        {
            if (!Free) { return; }

            if (DesiredType != CurrentType)
            {
                Free = false;

                if (Current != null) { GameObject.Destroy(Current.gameObject); }

                CurrentType = DesiredType;
                // The lambda reaches the hand through plr.Hands[i] because a struct's this can't
                // be captured, and the change must land on the array element, not a copy.
                DelayedDelegates.Add(0.25f, () => plr.Hands[i]._eqip(plr));
            }
            else if(Current != null) { Current.proc(plr, i, Button); }
        }

        public void equip(Player plr, GameObject item) { DesiredType = item; }
        private void _eqip(Player plr)
        {
            var obj = GameObject.Instantiate(CurrentType) as GameObject;
            Current = obj.GetComponent<Equippable>();

            var trnsfrm = obj.transform;
            var pos = trnsfrm.position;
            var rot = trnsfrm.rotation;

            trnsfrm.parent = Base;
            // The prefab's own spawn position and rotation are reused as local offsets, so they
            // act as its grip in the hand.
            trnsfrm.localPosition = pos;
            trnsfrm.localRotation = rot;

            Free = true;
        }

        public void drop()
        {
            // Base is cleared below, so a second drop does nothing.
            if (Base == null) { return; }

            var trnsfrm = Base.GetChild(0);

            var rgbd = trnsfrm.gameObject.AddComponent<Rigidbody>();
            // Lets the item fall but keeps it in the play plane and turning only about z.
            rgbd.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;

            trnsfrm.parent = null;

            var coll = trnsfrm.gameObject.GetComponent<BoxCollider>();
            coll.isTrigger = false;
            coll.enabled = true;
            trnsfrm.gameObject.layer = LayerMask.NameToLayer("Interactable");
            Base = null;
        }
    }

    [HideInInspector]
    public Player.Hand[] Hands = new Player.Hand[2];
    #endregion

    public delegate void CallbackDelegate();

    /// <summary>
    /// Order matters: time slows to 0.2 and the component is disabled, and then the reload fires.
    /// DelayedDelegates counts scaled time, so the 0.5 s wait lasts about 2.5 real seconds. The
    /// reload also restores timeScale.
    /// </summary>
    public void die(Vector3 src, float expFrc = 600)
    {
        GameController.Get().Died();

        Anim.SetTrigger("Dead");
        Body.useGravity = true;
        // Explosion radius is half the force; the default of 600 gives radius 300.
        Body.AddExplosionForce(expFrc, src, expFrc / 2);
        Body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;

        Hands[0].drop();

        Time.timeScale = 0.2f;
        this.enabled = false;
        DelayedDelegates.Add(0.5f, () => { Application.LoadLevel(Application.loadedLevel); Time.timeScale = 1; });
    }

    #region mono
    void Awake()
    {
        Physics.gravity = Vector3.down * 25;

        Anim = GetComponent<Animator>();
        Trnsfrm = transform;
        Body = rigidbody;

        MPos = Trnsfrm.position;

        Hands[0].init(RightHand, "Fire1");
        Hands[1].init(LeftHand, "Fire2");
        // Items needs at least two entries.
        Hands[0].equip(this, Items[0]);
        Hands[1].equip(this, Items[1]);
    }

    void Start()
    {
        transform.position = GameController.Get().respawnPos;
    }

    void Update()
    {
        // actions
        bool crouch = Input.GetButton("Crouch");
        Anim.SetBool("Crouch", Crouched = crouch);

        FootSpeed = _FootSpeed;

        if (crouch) { FootSpeed *= 0.4f; }

        // buttons
        JumpHlpr.proc();

        // mouse look
        var mray = Camera.main.ScreenPointToRay(Input.mousePosition);
        var ndot = Vector3.Dot(mray.direction, Vector3.forward);
        if (ndot > 0)
        {
            var origin = mray.origin;
            // Walks along the ray to z = 0. For example, a camera at z = -10 looking straight
            // ahead gives distance 10.
            MPos = mray.GetPoint(-origin.z / ndot);
        }

        Hands[0].update(this, 0);
        Hands[1].update(this, 1);

        // drop through platform
        if (platform && Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.Space))
        {
            var plat = platform;
            platform = null;
            Physics.IgnoreCollision(collider, plat, true);
            DelayedDelegates.Add(0.25f, () => Physics.IgnoreCollision(collider, plat, false));
        }
    }

    void OnCollisionEnter(Collision col)
    {

        // Collision callbacks still arrive after die disables the component; this stops a dead
        // player from being re-sorted or killed again.
        if (!this.enabled) { return; }

        foreach(var contact in col.contacts)
        {
            var norm = contact.normal;
            var vel = Vector3.zero;

            if (col.rigidbody)
            {
                // Velocity of the other body at the contact point. The point is converted to that
                // body's local space first.
                vel = col.rigidbody.GetRelativePointVelocity(col.transform.InverseTransformPoint(contact.point));
                this.Platform = col.rigidbody;
            }
            
            if (norm.y > 0.85f) { GroundContact_Flat.add(norm, vel, col.collider.material.dynamicFriction); }
            else if (norm.y > 0.35f) { GroundContact_Jumpable.add(norm, vel, col.collider.material.dynamicFriction); }
        }

        if (col.gameObject.tag == "Platform")
        {
            platform = col.gameObject.collider;
        }
        else if (col.gameObject.tag == "Enemy")
        {
            var koomba = col.gameObject.GetComponent<Koomba>();
            // Dead Koombas and colliders named Fly don't kill. The && binds first, so the Fly
            // check applies to any enemy.
            if (koomba != null && koomba.IsDead || col.collider.gameObject.name == "Fly") { return; }

            die(col.transform.position);
        }
     }

    /// <summary>
    /// Re-adds contacts on every physics step while touching, which keeps the accumulators
    /// refreshed.
    /// </summary>
    void OnCollisionStay(Collision col)
    { OnCollisionEnter(col); }

    #region feet
    void procFeet(ref CachedContact cnt, float h)
    {
        if (Platform != null)
        {
            // antibouncehack
            if (Mathf.Abs(Platform.velocity.y) > 0.0001f && !JumpHlpr.Held)
            {
                var patrol = Platform.GetComponent<Patrol>();
                var box = Platform.GetComponent<BoxCollider>();
                var sphere = this.gameObject.GetComponent<SphereCollider>();

                if (box != null && patrol != null && patrol.UseAntiBouncehack)
                {
                    Trnsfrm.parent = Platform.transform;
                    var plrop = Trnsfrm.localPosition;
                    // Local height where the sphere collider rests on top of the box, in
                    // platform-scaled units.
                    var desop = (box.center.y + box.size.y * 0.5f + sphere.radius - sphere.center.y) / Platform.transform.localScale.y;

                    if (Mathf.Abs(plrop.y - desop) / Platform.transform.localScale.y < 0.1f)
                    {
                        plrop.y = desop;
                        Trnsfrm.localPosition = plrop;
                        // Keeps the parenting through this FixedUpdate; otherwise it is undone
                        // below.
                        WasRidingPlatform = true;
                    }
                }
            }
        }

        // Gravity is replaced by a steady push of 2 while the feet are on the ground. FixedUpdate
        // reads useGravity afterwards to tell whether feet were handled.
        Body.useGravity = false;
        var up = Vector3.down * 2;
        // Tangent to the ground: a flat normal (0,1) gives (1,0).
        var tg = new Vector3(cnt.Norm.y, -cnt.Norm.x);

        // Velocity change needed along the tangent to match the ground's velocity plus the input
        // speed. For example, starting from rest on static flat ground with h = 1, 8 / 0.02 s
        // gives 400, which is clamped to 75.
        var dV = Vector3.Dot(tg, cnt.Vel) + h * FootSpeed - Vector3.Dot(tg, Body.velocity) - Vector3.Dot(tg, up) * Time.deltaTime;

        dV /= Time.deltaTime;

        var dv = Mathf.Clamp(dV, -1, 1);
        // Eases towards the per-step change, which is clamped to ±1 first.
        LastDV += (dv - LastDV) * Time.deltaTime;

        MaxFMod = 0.5f + LastDV * dv * 0.5f;

        float mF = 75f;

        // Crouching raises the traction limit to 165.
        if (Crouched) { mF *= 2.2f; }

        var frc = Mathf.Clamp(dV, -mF, mF);

        Body.AddRelativeForce(tg * frc + up);
        Anim.SetFloat("Walk", Mathf.Abs(h));
    }
    #endregion
    #region FixedUpdate
    bool WasRidingPlatform;
    bool LFeetOnGround;
    float GroundedTimer;

    void FixedUpdate()
    {
        // Ground cnt
        bool impact = true;
        bool canJump = false;

        // impact stays true only when both accumulators received contacts this step and neither
        // was already active. canJump is set when either one received contacts.
        GroundContact_Flat.update(ref impact, ref canJump);
        GroundContact_Jumpable.update(ref impact, ref canJump);

        // A more recently touched slope takes priority over flat ground.
        if (GroundContact_Jumpable.Reference > GroundContact_Flat.Reference) { GroundContact_Flat.Reference = 0; }
        if (impact) { LastGroundImpact = Time.time; }
        // Contacts alone aren't enough; the GroundCheck trigger must also hold something.
        canJump &= GroundCheck.check();

        // move
        var h = Input.GetAxis("Horizontal");
        // The force shrinks as speed grows in the input direction: from rest the factor is 0.5,
        // and at MaxSpeed the condition stops it. Moving at -6 against the input gives 1/(1+e⁻¹) ≈
        // 0.73.
        if (Mathf.Sign(h) * Body.velocity.x < MaxSpeed) { Body.AddForce(Vector3.right * h * MoveForce * 1f / (1 + Mathf.Exp(Mathf.Sign(h) * Body.velocity.x / MaxSpeed))); }

        // update
        Body.useGravity = true;
        WasRidingPlatform = false;

        // ground handling
        if (canJump)
        {
            if (GroundContact_Flat.Reference > 0) { procFeet(ref GroundContact_Flat, h); }
            else if (GroundContact_Jumpable.Norm.y > 0.7) { procFeet(ref GroundContact_Jumpable, h); }
            if (!LFeetOnGround)
                GroundedTimer = Time.time;

            Anim.SetBool("Grounded", true);
        }
        else if (Time.time - GroundedTimer > 0.5f)
        {
            Anim.SetBool("Grounded", false);
        }
        LFeetOnGround = canJump;

        if (Body.useGravity) { Anim.SetFloat("Walk", 0); }

        if (!WasRidingPlatform)
        {
            Trnsfrm.parent = null;
            Platform = null;
        }

        // look direction
        if (MPos.x - 0.5f > Trnsfrm.position.x && !FacingRight) { flip(); }
        else if (MPos.x + 0.5f < Trnsfrm.position.x && FacingRight) { flip(); }

        // jump
        if (canJump && JumpHlpr.check() && (Time.time - LastGroundImpact > 0.1f))
        {
            JumpDir = Vector3.up;

            if (GroundContact_Flat.Reference == 0)
            {
                // On a slope alone, the jump leans along the normal.
                JumpDir = (JumpDir + GroundContact_Jumpable.Norm * 2).normalized;
            }

            if (Mathf.Abs(h) > 0.01f)
            {
                JumpDir = (JumpDir + Vector3.right * h * 0.25f).normalized;
            }

            if (Mathf.Abs(JumpDir.x) > 0.01f)
            {
                var LocalV = Body.velocity;
                if (GroundContact_Flat.Reference > 0)
                { LocalV -= GroundContact_Flat.Vel; }
                else
                { LocalV -= GroundContact_Jumpable.Vel; }

                var onSlideRel = LocalV.x * Mathf.Sign(JumpDir.x);

                // Moving faster than 15% of FootSpeed, relative to the ground, in the jump's
                // horizontal direction reduces the horizontal part. For example, at FootSpeed 8 a
                // speed of 3.4 gives (3.4/6.8)² = 0.25×, and 6.8 or more removes it.
                if (onSlideRel > FootSpeed * 0.15f)
                {
                    if (onSlideRel < FootSpeed * 0.85f)
                    {
                        onSlideRel /= FootSpeed * 0.85f;
                        JumpDir.x *= onSlideRel * onSlideRel;
                    }
                    else
                    {
                        JumpDir.x = 0;
                    }
                    JumpDir.Normalize();
                }
            }

            Body.AddForce(JumpDir * JumpForce);
            JumpHlpr.grab();
        }
        else if (JumpHlpr.held()) { Body.AddForce(JumpDir * 25 * JumpHlpr.heldVal()); }
    }
    #endregion

    /// <summary>
    /// Accumulates contacts between physics steps. Velocities are weighted by squared friction, so
    /// frictionless contacts don't drag the player along.
    /// </summary>
    struct CachedContact
    {
        public int Reference;
        Vector3 N_Norm;
        float N_Friction;
        float N_Count;
        Vector3 N_Vel;

        public void add(Vector3 n, Vector3 v, float fric)
        {
            N_Norm += n;
            fric *= fric;
            N_Friction += fric;
            N_Vel += v * fric;
            N_Count++;
        }

        public Vector3 Norm { get; private set; }
        public Vector3 Vel { get; private set; }
        public float Friction { get; private set; }

        public void update(ref bool impact, ref bool canJump)
        {
            if (N_Norm != Vector3.zero)
            {
                Norm = N_Norm.normalized;
                // Friction is the root mean square of the contact frictions; Vel is zero when all
                // of them are frictionless.
                Friction = Mathf.Sqrt(N_Friction / N_Count);
                Vel = N_Friction > 0 ? N_Vel / N_Friction : Vector3.zero;

                if (Reference > 0) { impact = false; }
                // Stays active for 3 steps after the last contact, which gives a short grace
                // period.
                Reference = 3;
                N_Friction = 0;
                N_Vel = N_Norm = Vector3.zero;
                N_Count = 0;
                canJump = true;
            }
            else
            {
                if (Reference > 0) { Reference--; }
                impact = false;
            }
        }
    }


    #endregion

    #region mouse buttons
    [System.Serializable]
    public struct PressHelper
    {
        float Leeway;
        float LastPress;

        float Repeat;
        float LastGrab;

        float HoldFor;
        float HoldFalloff;

        public bool Held, Press;
        string Name;

        public PressHelper(string bttn, float leeway, float rep, float holdFor, float holdFalloff)
        {
            Name = bttn;
            Leeway = leeway;

            Repeat = rep;

            HoldFor = holdFor;
            HoldFalloff = holdFalloff;

            Held = Press = false;

            LastGrab = LastPress = 0;
        }

        public void proc() {
            if (Input.GetButtonDown(Name))
            {
                LastPress = Time.time;
                Press = true;
                Held = false;
            }
            else if (Press)
            {
                // The buffered press lapses after Leeway seconds or on release.
                Press = Input.GetButton(Name) && Time.time - LastPress < Leeway;
            }
        }

        public bool check() { return Press && Time.time - LastGrab > Repeat; }

        public void grab() { Press = false; Held = true; LastGrab = Time.time; }

        /// <summary>
        /// Once false, it stays false until the next grab.
        /// </summary>
        public bool held() { return Held = (Held && Time.time - LastGrab < HoldFor && Input.GetButton(Name)); }

        public float heldVal() { return fallOffFnc(1 - (Time.time - LastGrab) / HoldFor); }

        private float fallOffFnc(float x)
        {
            // x runs from 1 to 0 over HoldFor. With a falloff of -1, x = 1 gives 0.75, 0.5 gives
            // 0.5 and 0 clamps to 0.
            return Mathf.Clamp01(x + HoldFalloff * 0.25f * pow2(1 - 2 * x));
        }

        private static float pow2(float x)
        {
            return x * x;
        }
    }
    #endregion

    void flip()
    {
        if (FacingRight)
        {
            FacingRight = false;
            // Only the display child turns; the physics body keeps its rotation.
            Display.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
        else
        {
            FacingRight = true;
            Display.localRotation = Quaternion.identity;
        }
    }
}
