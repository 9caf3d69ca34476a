/*
 * Drives one player's character with its own velocity vector instead of Unity's physics. Update
 * latches button presses, and FixedUpdate runs a fixed chain of steps: timers, friction,
 * acceleration, gravity, wall sliding, jump and punch ("buts"). It then zeroes the rigidbody's
 * velocity and moves the transform by velocity/60. Collision callbacks fill collisionNormals,
 * which decides floor contact and which surfaces velocity slides along. Punches test a sphere in
 * front of the guy and knock other guys away harder as the puncher's hit count rises. Squishes,
 * falls, pickups and hill entry and exit are reported to GameModeManager.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Statics;
using UnityEngine;

public class GuyScript : MonoBehaviour
{
		/// <summary>
		/// This owner index also reads keyboard keys (arrows, Space, Z) alongside its gamepad.
		/// </summary>
		private const int KEYBOARD_OWNER = 0;
		/// <summary>
		/// This is the gap left between the sphere and a surface after a contact. It is smaller
		/// than the unhook distance, so IsObstacleNearby still counts a freshly hooked guy as near
		/// that surface.
		/// </summary>
		private const float WALL_SLIDE_HOOK_DISTANCE = 0.01f;
		// Need a larger limit to unhook so that the player doesn't violently snap from one place to another.
		// Player snapping would cause player velocity vector to get wildly modified - think of this like
		// spring force.
		private const float WALL_SLIDE_UNHOOK_DISTANCE = 0.015f;

		public Texture bodyTexture;
		/// <summary>
		/// For the first ButsFreezeTime seconds of a punch's cooldown, ApplyAcceleration ignores
		/// input.
		/// </summary>
		public float ButsFreezeTime;
		public GameObject ButsParticle;
		public GameObject ding;
		public ParticleSystem onFire;
		/// <summary>
		/// Player index. It indexes PlayerColors.colors and InputManager's pad lists, so it must be
		/// 0 to 3.
		/// </summary>
		public int Owner;

		// Non public variables
		private GameObject arena;
		private bool big;
		/// <summary>
		/// Seconds since this guy last hit another guy. Once it exceeds ButsComboTimeOut the hit
		/// count resets.
		/// </summary>
		private float butsComboTimer;
		private float butsCooldown;
		private Vector2 butsDirection;
		/// <summary>
		/// Consecutive hits this guy has landed, capped at 3. It picks the punch animation and the
		/// victim's knockback tier, is reset when this guy gets hit, and shows the fire effect at 2
		/// or more.
		/// </summary>
		private int butsedInRow;
		/// <summary>
		/// While above zero this guy is stunned: no jump or punch, reduced acceleration, and
		/// ButsFriction instead of floor friction.
		/// </summary>
		private float butsedTimer;
		/// <summary>
		/// How long lastButser stays credited if this guy falls off the arena.
		/// </summary>
		private float butsKillRewardTimer;
		private GameObject butsTarget;
		private string currentAnim;
		private Animation guyAnimations;

		private Vector3 initialScale;
		private bool jumpPressed;
		private bool butsKeyPressed;
		/// <summary>
		/// Index of the last guy who hit this one. -1 means nobody gets kill credit.
		/// </summary>
		private int lastButser;
		private GameObject model;

		/// <summary>
		/// While above zero this guy is squished: flattened model, lower speed cap, no jump or
		/// punch.
		/// </summary>
		private float squishedTimer;

		private State state;
		/// <summary>
		/// Per-step changes such as Gravity and Acceleration are added once per FixedUpdate without
		/// time scaling. Position moves by velocity/60 per step.
		/// </summary>
		private Vector3 velocity;

		public float ButsFriction;

		public float Acceleration = 0.05f;

		public float AirControl = 0.6f;

		public float AirFriction = 0.001f;

		public GameObject PickupCollectSFX;

		public float ButsAccelerationModifier = 0.05f;

		public float ButsComboTimeOut = 1.0f;

		// "Hyper characteristics"
		public float ButsCooldownTime = 0.3f;

		/// <summary>
		/// Distance from this guy's center to the center of the 0.5-radius punch sphere.
		/// </summary>
		public float ButsRange = 0.7f;

		// Strengths, obviously in m/s
		public float ButsStrength1 = 3.0f;

		public float ButsStrength2 = 5.0f;
		public float ButsStrength3 = 10.0f;
		// For how much time the guy stays butsed.
		public float ButsTime = 1.0f;

		public float Friction = 0.02f;

		public float Gravity = 0.05f;
		public float HeadjumpBounceSpeed = 5.0f;

		public float JumpSpeed = 5.0f;
		/// <summary>
		/// Horizontal speed cap that acceleration can reach. Faster speeds from knockback are kept
		/// but cannot be increased by input.
		/// </summary>
		public float MaxSpeed = 1.0f;

		public float SquishedSpeedModifier = 0.5f;

		// How long butsed and squished effects stay on.
		public float SquishedTime = 0.3f;

		public float TerminalVelocity = 3f;

		/// <summary>
		/// Normals of surfaces this guy is touching, added by CollidedWithWall. SlideOnWalls drops
		/// a normal once its surface is out of reach, and Jump drops floor normals.
		/// </summary>
		List<Vector3> collisionNormals = new List<Vector3>();


		#region Collision Logic/Helpers

		public void OnCollisionEnter(Collision collision)
		{
				HandleCollisions(collision);
		}

		public void OnCollisionStay(Collision collisionInfo)
		{
				HandleCollisions(collisionInfo);
		}

		/// <summary>
		/// Sorts each contact by the other collider's tag. Anything tagged neither "guy" nor "ball"
		/// is handled as a wall or floor.
		/// </summary>
		void HandleCollisions(Collision collisionInfo)
		{
				var contactPoints = collisionInfo.contacts;

				foreach (ContactPoint contact in contactPoints) {
						Debug.DrawLine(contact.point, contact.point + contact.normal * 3, Color.red);

						if (contact.otherCollider.tag == "guy") {
								CollidedWithGuy(contact);
						}
						else if (contact.otherCollider.tag == "ball") {
								CollidedWithBall(contact);
						}
						else {
								CollidedWithWall(contact);
						}
				}
		}

		void CollidedWithGuy(ContactPoint contact)
		{
				// As the code uses it, the contact normal points toward this guy. Within 45
				// degrees of up means this guy came down on the other guy's head; landing straight
				// down gives 0 degrees.
				if (Vector3.Angle(contact.normal, Vector3.up) < 45) {
						// We jumped in head.
						velocity.y = HeadjumpBounceSpeed;

						var otherGuy = contact.otherCollider.GetComponent<GuyScript>();

						// Reward the squisher - or don't, in case shit goes wild and mass amount of squishing is happening
						if (!otherGuy.IsSquished()) {
								// The victim's squishedTimer is set below, so contact that
								// continues during its SquishedTime scores only once.
								GameModeManager.Instance.OnPlayerSquished(Owner);
						}

						// Random.Range with int arguments excludes the maximum, so this picks clip
						// 11 or 12.
						AudioManager.Instance.source.PlayOneShot(AudioManager.Instance.clips[UnityEngine.Random.Range(11, 13)], UnityEngine.Random.Range(0.9f, 1.0f));

						// Squish dude.
						otherGuy.velocity.y = 0;
						// A squished victim also takes double ButsStrength3 knockback if hit while
						// squished.
						otherGuy.squishedTimer = SquishedTime;
				}
		}

		void CollidedWithBall(ContactPoint contact)
		{
				var ballVelocity = contact.otherCollider.rigidbody.velocity;

				Vector3 projectedVelocity = Vector3.zero;
				// Only project velocity if we're approaching the ball. To be frank, it's not necessary at all,
				// because if you movong away from the ball (parallel to the ball velocity), it's not like
				// the resulting vector doesn't have effect force 0. Meaning the ball would not be affected in
				// any way. Pretty easy to understand.
				if (!VectorsOppose(ballVelocity, contact.normal)) {
						// Only the part of the ball's speed along the normal is kept. It is then
						// scaled by 4 and added to this guy.
						projectedVelocity = Vector3.Project(ballVelocity, contact.normal);
				}


				Debug.DrawLine(contact.point, contact.point + projectedVelocity * 2000, Color.green);

				// Guy will be affected purely by projectedVelocity, but with a manual magnitude.
				velocity += projectedVelocity * 4;
				// The ball always gets a force of 7 pushing it away from this guy, whichever way
				// it was moving.
				contact.otherCollider.rigidbody.AddForceAtPosition(-contact.normal * 7, contact.point);

				var directionTowardsBall = contact.otherCollider.transform.position;
				var totalRadius = GetAbsoluteRadius() + ((SphereCollider)contact.otherCollider.collider).radius * contact.otherCollider.transform.localScale.x;

				directionTowardsBall = this.transform.position - (contact.normal * totalRadius);
		}

		/// <summary>
		/// Pushes the sphere back out to rest on the contact and removes velocity that points into
		/// the surface.
		/// </summary>
		void CollidedWithWall(ContactPoint contact)
		{
				Vector3 wallDirection = contact.normal;

				// Some smoothing for wall collisions. Is essential when the character reaches sharp walls
				// or other characters.
				if (VectorPointsPrettyMuchUpwards(wallDirection)) {
						// Near-flat floor normals become exactly up, so every floor contact is
						// stored as one entry that IsOnTheFloor recognizes.
						wallDirection = Vector3.up;
				}


				// Example: radius 0.5 at scale 1 on a flat floor puts the center 0.51 above the
				// contact point.
				transform.position = contact.point + (wallDirection * GetAbsoluteRadius()) + wallDirection * WALL_SLIDE_HOOK_DISTANCE;

				// Only acts when moving into the surface, meaning more than 90 degrees from the
				// normal.
				if (VectorsOppose(velocity, wallDirection)) {
						float horizontalMovementLength = new Vector2(velocity.x, velocity.z).magnitude;
						velocity = Vector3.ProjectOnPlane(velocity, wallDirection);

						float newHorLength = new Vector2(velocity.x, velocity.z).magnitude;

						// Projecting onto a slope can turn falling speed into sideways speed, so
						// horizontal speed is clamped to its old length. Falling at (0,-2,0) onto
						// a 45-degree slope projects to (1,-1,0), and the clamp to the old
						// horizontal length 0 leaves (0,-1,0).
						if (newHorLength > horizontalMovementLength) {
								float yVelocity = velocity.y;
								velocity.y = 0;
								velocity.Normalize();
								velocity *= horizontalMovementLength;
								velocity.y = yVelocity;

								Debug.DrawLine(transform.position, transform.position + wallDirection * 10, Color.magenta, 5);
						}
				}

				// Only add a new collision normal if it's not already in the list:
				if (!collisionNormals.Any(n => VectorsPointAtApproximatelySameDirection(n, wallDirection))) {
						// Entries within 4 degrees of each other count as the same surface.
						collisionNormals.Add(wallDirection);
				}
		}

		#endregion

		public void OnTriggerEnter(Collider other)
		{
				if (other.GetComponent<CollectibleScript>() != null) {
						// The collectible is destroyed before the effect is spawned, but the
						// effect is placed at the collectible's position.
						Destroy(other.gameObject);
						Instantiate(PickupCollectSFX, other.transform.position, Quaternion.identity);
						GameModeManager.Instance.OnCollectibleTaken(Owner);
				}

				// Hill entry and exit are reported separately so GameModeManager can track who is
				// standing on the hill.
				if (other.tag == "hill") {
						GameModeManager.Instance.OnHillEnter(Owner);
				}
		}

		public void OnTriggerExit(Collider other)
		{
				if (other.tag == "hill") {
						GameModeManager.Instance.OnHillExit(Owner);
				}
		}

		// Update is called once per frame to get user input
		public void Update()
		{
				// Presses are latched here because Update can run several times between
				// FixedUpdates, or none; Jump and Buts consume them and the step clears them.
				// Buts also reads the punch key itself, so a press on a frame with a step
				// lands in that step.
				if (IsJumpButtonPressed()) {
						jumpPressed = true;
				}

				if (Owner == KEYBOARD_OWNER && Input.GetKeyDown(KeyCode.Z)) {
						butsKeyPressed = true;
				}
		}

		/// <summary>
		/// Timers run first so the stunned and squished checks are current for the movement steps.
		/// SlideOnWalls follows gravity, so downward speed added while a floor is hooked is
		/// projected away. Jump then clears floor normals so its upward speed is applied in the
		/// air.
		/// </summary>
		void FixedUpdate()
		{
				if (state == State.Spawn) {
						// updateSpawning has an empty body, so a guy in the Spawn state simply
						// stands still.
						updateSpawning();
						return;
				}

				UpdateButsComboTimer();
				UpdateButsed();
				UpdateSquished();
				UpdateButsKillRewardTimer();
				ApplyFriction();
				ApplyAcceleration();
				ApplyGravity();
				SlideOnWalls();
				Jump();
				Buts();
				butsKeyPressed = false;

				// Zeroing the rigidbody keeps the physics engine from adding its own motion.
				// Moving by velocity/60 means velocity is in units per second only at a 1/60 s
				// fixed step; for example x = 3 moves 0.05 per step.
				rigidbody.velocity = Vector3.zero;
				rigidbody.transform.position += velocity / 60f;

				// Fell off the arena
				if (transform.position.y < -5f) {
						// Kill credit goes to the last puncher only if the hit was within the last
						// 6 seconds.
						RewardKiller();
						respawn();
				}

				onFire.transform.position = transform.position;
				if (butsedInRow >= 2) {
						onFire.enableEmission = true;
				}
				else {
						onFire.enableEmission = false;
				}

				UpdateAnimation();
		}

		internal void DisableBigMode()
		{
				big = false;
				// GetAbsoluteRadius reads localScale.x, so changing size here also changes wall
				// hooking and obstacle distances.
				transform.localScale = initialScale;
		}

		internal void EnableBigMode()
		{
				big = true;
				// While big, UpdateButsComboTimer holds butsedInRow at 3, so every hit uses the
				// strongest knockback tier.
				transform.localScale = initialScale * 1.5f;
		}

		internal void GainedPoint()
		{
				Vector3 pos = transform.position;
				pos.y -= 0.3f;
				var ding3D = (GameObject)Instantiate(ding, pos, Quaternion.identity);

				// Parented so the effect follows the guy.
				ding3D.transform.parent = transform;
				AudioManager.Instance.source.PlayOneShot(AudioManager.Instance.clips[10], UnityEngine.Random.Range(0.33f, 0.4f));
		}

		void ApplyAcceleration()
		{
				// With ButsCooldownTime 0.3 and ButsFreezeTime 0.1, input is ignored for the first
				// 0.1 s after a punch. Friction still applies during that time.
				if (butsCooldown > ButsCooldownTime - ButsFreezeTime) {
						return; // We are just standing for a bit, to give that animationy look
				}

				var acceleration = GetMoveJoystickPosition() * Acceleration;

				if (IsButsed()) {
						acceleration *= ButsAccelerationModifier;
				}

				float maxSpeed = MaxSpeed;
				if (IsSquished()) {
						maxSpeed *= SquishedSpeedModifier;
				}

				if (!IsOnTheFloor()) {
						acceleration *= AirControl;
				}

				// Only horizontal speed is capped. Vertical speed is set aside here and restored
				// at the end.
				var yVelocity = velocity.y;
				velocity.y = 0;
				var horMagnitude = velocity.magnitude;

				// Below max speed the cap is the allowed speed, above it we may not speed up any further
				if (MaxSpeed > horMagnitude) {
						horMagnitude = maxSpeed;
				}

				velocity.x += acceleration.x;
				// The stick's y axis maps to world z.
				velocity.z += acceleration.y;

				if (velocity.magnitude > horMagnitude) {
						velocity.Normalize();
						velocity *= horMagnitude;
				}

				velocity.y = yVelocity;
		}

		private void ApplyFriction()
		{
				float friction;
				// Being stunned takes priority over being on the floor.
				if (IsButsed()) {
						friction = ButsFriction;
				}
				else if (IsOnTheFloor()) {
						friction = Friction;
				}
				else {
						friction = AirFriction;
				}


				var yVelocity = velocity.y;
				// Example: Friction 0.02 turns a horizontal speed of 1.0 into 0.98 per step.
				velocity *= 1 - friction;
				velocity.y = yVelocity;
		}

		private void ApplyGravity()
		{
				// With the default 0.05 and 60 steps per second, vertical speed drops by 3 per
				// second, up to the limit of TerminalVelocity.
				velocity.y -= Gravity;

				if (velocity.y < -TerminalVelocity) {
						velocity.y = -TerminalVelocity;
				}
		}

		private void Buts()
		{
				if (IsSquished()) {
						// The cooldown does not count down while squished, because this returns
						// before the decrement.
						return;
				}

				// The aim direction is refreshed every step, even while punching is blocked, so
				// the next punch uses the latest stick direction.
				updateButsDirection();
				butsCooldown -= Time.fixedDeltaTime;

				if (butsCooldown > 0) {
						return;
				}


				if (IsButsed()) {
						return;
				}

				// Check keyboard input only for player 0
				if (InputManager.KeyPressed(InputManager.Key.X, Owner) ||
						InputManager.KeyPressed(InputManager.Key.B, Owner) ||
						InputManager.KeyPressed(InputManager.Key.Y, Owner) ||
						(Owner == KEYBOARD_OWNER && (butsKeyPressed || Input.GetKeyDown(KeyCode.Z)))) {
						// The punch sphere has radius 0.5 and sits ButsRange ahead along
						// butsDirection. Example: aim (1,0) with range 0.7 centers it 0.7 units
						// along +x.
						butsCooldown = ButsCooldownTime;
						var dir = butsDirection;
						var worldCoordinates = transform.position +
						                       new Vector3(dir.x, 0, dir.y) * ButsRange;
						var guysToButs = Physics.OverlapSphere(worldCoordinates, 0.5f);

						Debug.DrawLine(transform.position, worldCoordinates, Color.magenta, ButsCooldownTime);
						var particle = (GameObject)Instantiate(ButsParticle,
								worldCoordinates + new Vector3(0, 0.3f, 0), Quaternion.identity);

						var ps = particle.GetComponent<ParticleSystem>();
						ps.startColor = PlayerColors.colors[Owner];

						// The animation is chosen from the count before this punch's hits are
						// added.
						if (butsedInRow == 0) {
								startAnimation("Punch1");
						}

						if (butsedInRow == 1) {
								startAnimation("Punch2");
						}

						if (butsedInRow >= 2) {
								startAnimation("Punch3");
						}
							// Play buts!
						AudioManager.Instance.source.PlayOneShot(AudioManager.Instance.clips[UnityEngine.Random.Range(0, 3)], UnityEngine.Random.Range(0.8f, 1.0f));
						

						// Each guy caught by the sphere raises the count, so a punch that catches
						// two guys hits the second one a tier harder.
						foreach (var guy in guysToButs) {
								if (guy.transform == transform) {
										continue; // Skip self so we dont fly high to skies
								}

								if (guy.transform.tag == "guy") {
										Debug.Log("Found guy to buts!");
										if (butsTarget == null) {
												butsTarget = guy.transform.gameObject;
										}

										butsComboTimer = 0;

										var otherGuy = guy.transform.GetComponent<GuyScript>();

										// Knockback direction runs from this guy's center to the
										// victim's, not along the stick.
										var butsDirection = (guy.transform.position - transform.position).normalized;

										otherGuy.GetButsed(butsDirection, butsedInRow, Owner);

										Debug.DrawLine(transform.position, transform.position + butsDirection * 3f, Color.yellow,
												0.1f);

										butsedInRow++;

										if (butsedInRow > 3) {
												butsedInRow = 3;
										}
								}

								if (guy.transform.tag == "ball") {
										var butsedVelocity = guy.rigidbody.velocity;
										// The ball keeps its current velocity and gains 5 along
										// the aim direction plus 3 upward.
										butsedVelocity += new Vector3(butsDirection.x, 0, butsDirection.y).normalized * 5;
										butsedVelocity += new Vector3(0, 3, 0);

										guy.rigidbody.velocity = butsedVelocity;
								}
						}
				}
		}

		float GetAbsoluteRadius()
		{
				// World radius, assuming the scale is uniform along x.
				return ((SphereCollider)collider).radius * transform.localScale.x;
		}

		/// <summary>
		/// Knockback tier comes from the attacker's count: 0 gives ButsStrength1 (3), 1 gives
		/// ButsStrength2 (5), 2 or more gives ButsStrength3 (10). A squished victim gets
		/// 2×ButsStrength3 instead. Example: count 1 adds 5 along the direction and 7 upward.
		/// </summary>
		void GetButsed(Vector3 fromDirection, int butsInARow, int butser)
		{
				lastButser = butser;
				butsKillRewardTimer = 6f;
				// Being hit ends this guy's own hit streak.
				butsedInRow = 0;

				Debug.Log("Butsed " + butsInARow + " times");
				AudioManager.Instance.source.PlayOneShot(AudioManager.Instance.clips[UnityEngine.Random.Range(3, 6)], UnityEngine.Random.Range(0.8f, 1.0f));

				fromDirection.Normalize();

				float strength;
				switch (butsInARow) {
						case 0:
								strength = ButsStrength1;
								break;
						case 1:
								strength = ButsStrength2;
								break;
						default:
								strength = ButsStrength3;
								break;
				}

				// Squished guys fly extra far
				if (IsSquished()) {
						strength = ButsStrength3 * 2f;
				}

				velocity += fromDirection * strength;
				velocity.y += 7f;
				butsedTimer = ButsTime;
		}

		Vector2 GetMoveJoystickPosition()
		{
				// Arrow keys overwrite the stick axes, and Left and Down win over Right and Up
				// when both are held.
				var stick = InputManager.GetMovement(Owner);

				// Arrow keys only for player 0
				if (Owner == KEYBOARD_OWNER) {
						if (Input.GetKey(KeyCode.RightArrow)) {
								stick.x = 1f;
						}
						if (Input.GetKey(KeyCode.LeftArrow)) {
								stick.x = -1f;
						}
						if (Input.GetKey(KeyCode.UpArrow)) {
								stick.y = 1f;
						}
						if (Input.GetKey(KeyCode.DownArrow)) {
								stick.y = -1f;
						}
				}

				// Turn the stick direction relative to the camera
				var cameraDirection = Camera.main.transform.right * stick.x;
				cameraDirection += Camera.main.transform.forward * stick.y;

				var flatDirection = Vector3.ProjectOnPlane(cameraDirection, Vector3.up);
				flatDirection.Normalize();
				// The direction is flattened to the ground, then given back the stick's length. A
				// half-tilted stick (0.5,0) yields a camera-right vector of length 0.5.
				flatDirection *= stick.magnitude;

				Debug.DrawLine(transform.position, transform.position + flatDirection * 3f);

				return new Vector2(flatDirection.x, flatDirection.z);
		}

		bool IsButsed()
		{
				return butsedTimer > 0;
		}

		bool IsJumpButtonPressed()
		{
				// Both the pad's A button and Space trigger only on the press itself, not while
				// held.
				return InputManager.KeyPressed(InputManager.Key.A, Owner) ||
				       (Owner == KEYBOARD_OWNER && Input.GetKeyDown(KeyCode.Space));
		}

		/// <summary>
		/// Casts a ray from the center. The surface counts as near when the first hit is within
		/// radius plus WALL_SLIDE_UNHOOK_DISTANCE, which is 0.515 at radius 0.5.
		/// </summary>
		bool IsObstacleNearby(Vector3 direction, out float distance)
		{
				RaycastHit hit;
				bool hasHit = Physics.Raycast(transform.position, direction, out hit);

				if (hasHit) {
						distance = hit.distance;
						return distance < GetAbsoluteRadius() + WALL_SLIDE_UNHOOK_DISTANCE;
				}
				distance = 0;
				return false;
		}

		bool IsOnTheFloor()
		{
				// True when any stored normal is within 4 degrees of up.
				return collisionNormals.Any(n => VectorPointsPrettyMuchUpwards(n));
		}

		bool IsSquished()
		{
				return squishedTimer > 0;
		}

		private void Jump()
		{
				if (IsButsed()) {
						return;
				}

				if (IsSquished()) {
						return;
				}

				if (jumpPressed && IsOnTheFloor()) {
						AudioManager.Instance.source.PlayOneShot(AudioManager.Instance.clips[UnityEngine.Random.Range(6, 9)], UnityEngine.Random.Range(0.8f, 1.0f));
						velocity.y = JumpSpeed;
						// Clearing floor normals makes IsOnTheFloor false right away, so air
						// friction, air control and jump animation apply from this step on.
						RemoveAllFloorCollisionNormals();
				}

				// The latch is cleared every step, even when the jump is refused, so a press
				// during a stun is dropped rather than kept.
				jumpPressed = false;
		}

		private void RemoveAllFloorCollisionNormals()
		{
				collisionNormals = collisionNormals.Where(n => !VectorPointsPrettyMuchUpwards(n)).ToList();
		}

		void respawn()
		{
				state = State.Spawn;
				butsComboTimer = 0;
				butsedTimer = 0;
				squishedTimer = 0;

				velocity = Vector3.zero;

				startAnimation("Fall");

				Vector3 spawnpoint = GameModeManager.Instance.FindRespawnPoint();
				// Raised by 1.5 so the guy drops onto the respawn point.
				spawnpoint.y += 1.5f;

				transform.position = spawnpoint;
				state = State.Normal;
		}

		void RewardKiller()
		{
				// lastButser becomes -1 once butsKillRewardTimer runs out.
				if (lastButser != -1) {
						GameModeManager.Instance.OnPlayerKilled(lastButser, Owner);
				}
		}

		/// <summary>
		/// For each stored normal, casts back toward its surface. A surface still within reach has
		/// its inward velocity removed; one out of reach is dropped, and i-- keeps the loop from
		/// skipping the next entry.
		/// </summary>
		void SlideOnWalls()
		{
				int lowestDistanceIndex = -1;
				float lowestDistance = 100000;

				for (int i = 0; i < collisionNormals.Count; i++) {
						var normal = collisionNormals[i];

						float distance;
						bool obstacleNearby = IsObstacleNearby(-normal, out distance);

						if (obstacleNearby) {
								if (VectorsOppose(velocity, normal)) {
										velocity = Vector3.ProjectOnPlane(velocity, normal);
								}

								if (lowestDistanceIndex == -1 || distance < lowestDistance) {
										lowestDistance = distance;
										lowestDistanceIndex = i;
								}
						}
						else {
								// We're not near the wall anymore, so turn off hooking.
								collisionNormals.RemoveAt(i);
								i--;
						}
				}
		}

		// Use this for initialization
		void Start()
		{
				// Saved so big mode can scale relative to the spawn size.
				initialScale = transform.localScale;

				model = transform.Find("Model").gameObject;
				GameObject mesh = GetComponentInChildren<SkinnedMeshRenderer>().gameObject;

				// Unity's renderer.materials returns a copy, so the changed array has to be
				// assigned back.
				Material[] materials = mesh.renderer.materials;
				materials[0].mainTexture = bodyTexture;

				mesh.renderer.materials = materials;

				state = State.Normal;
				arena = GameObject.Find("Arena");

				Transform GuyModel = model.transform.FindChild("Guy");
				guyAnimations = GuyModel.animation;

				Light l = GetComponentInChildren<Light>();
				l.color = PlayerColors.colors[Owner];
				
				// Play idle at half speed
				foreach (AnimationState animationState in guyAnimations) {
						if (animationState.name == "Idle") {
							animationState.speed = 0.5f;
						}
				}
		}

		private void startAnimation(string name)
		{
				// Asking for the animation already started does nothing. A missed punch at the
				// same tier while Punch1 is still playing therefore does not restart it.
				if (currentAnim == name) {
						return;
				}
				guyAnimations.Play(name);
				currentAnim = name;
		}

		void UpdateAnimation()
		{
				// Move the visual model into right direction
				var dir = GetMoveJoystickPosition();

				// Below 0.15 stick length the facing is left alone. Above it, the guy turns 20% of
				// the way toward the target each step.
				if (dir.magnitude > 0.15f) {
						var targetRotation = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.y));

					transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 0.2f);
				}

				// Priority order: hit reaction, then a punch that is still playing, then floor
				// animations, then air animations.
				if (IsButsed()) {
						startAnimation("GetHit");
				}
				else if (guyAnimations.IsPlaying("Punch1") || guyAnimations.IsPlaying("Punch2") ||
				         guyAnimations.IsPlaying("Punch3")) {
						// Let it play
				}
				else {
						if (IsOnTheFloor()) {
								// This speed includes the vertical part of velocity.
								if (velocity.magnitude > 0.5f) {
										startAnimation("Run");
								}
								else {
										startAnimation("Idle");
								}
						}
						else {
								if (velocity.y > 0) {
											startAnimation("Jump");
								}
								else {
											startAnimation("Fall");
								}
						}
				}
		}

		void UpdateButsComboTimer()
		{
				if (big) {
						butsedInRow = 3;
						butsComboTimer = 0;
				}

				// Inside FixedUpdate, Time.deltaTime returns the fixed step length.
				butsComboTimer += Time.deltaTime;

				// With the default 1.0 s timeout, going more than a second without landing a hit
				// resets the count to 0.
				if (butsComboTimer > ButsComboTimeOut) {
						butsedInRow = 0;
						butsTarget = null;
				}
		}

		void updateButsDirection()
		{
				var dir = GetMoveJoystickPosition();

				// Below 0.25 the previous aim is kept, so letting go of the stick still punches in
				// the last direction.
				if (dir.magnitude > 0.25f) { // Direction vector exists if stick over threshold
						butsDirection = dir.normalized;
				}
		}

		void UpdateButsed()
		{
				if (butsedTimer <= 0) {
						return;
				}

				butsedTimer -= Time.fixedDeltaTime;

				// The stun ends only after landing, because it is extended in 0.1 s pieces while
				// airborne.
				if (butsedTimer <= 0 && !IsOnTheFloor()) {
						// This means we're in the air. So we must deadlock on until we land!
						butsedTimer = 0.1f;
				}
		}

		private void UpdateButsKillRewardTimer()
		{
				butsKillRewardTimer -= Time.fixedDeltaTime;

				// The timer keeps going down, so once it has run out lastButser is set back to -1
				// every step. It starts at 0, so the first step clears any credit.
				if (butsKillRewardTimer < 0) {
						lastButser = -1;
				}
		}


		void updateSpawning()
		{
		}

		void UpdateSquished()
		{
				squishedTimer -= Time.fixedDeltaTime;

				var scale = model.transform.localScale;

				if (IsSquished()) {
						// Flattens only the visual model. The collider keeps its size.
						scale.y = 0.2f;
				}
				else {
						scale.y = 1f;
				}

				model.transform.localScale = scale;
		}

		#region compare convenience methods - haaaaaaaaaalp

		private bool VectorPointsPrettyMuchUpwards(Vector3 vector)
		{
				return VectorsPointAtApproximatelySameDirection(vector, Vector3.up);
		}

		bool VectorsOppose(Vector3 vector1, Vector3 vector2)
		{
				// More than 90 degrees apart means the two vectors point against each other.
				return Vector3.Angle(vector1, vector2) > 90;
		}

		bool VectorsPointAtApproximatelySameDirection(Vector3 vector1, Vector3 vector2)
		{
				// Two vectors count as the same direction within 4 degrees.
				return Vector3.Angle(vector1, vector2) < 4;
		}

		#endregion

		private enum State
		{
				Spawn,
				Normal
		}
}
