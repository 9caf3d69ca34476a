/*
 * Orbits the camera on a fixed circle around the arena and aims it at a smoothed mean of all
 * GuyScript positions, while stepping the field of view by 0.5 degrees so each player's collider
 * bounds stay at least partly inside the frustum. Update narrows the view by FoVMargin before its
 * frustum tests and widens it again at the end, so startFoV and targetFoV exclude the margin while
 * the rendered view includes it. Each zoom step eases linearly through EaseFunctions, and only
 * when a step finishes do MustZoomOut, then CanZoomIn, pick the next one. EaseFunctions is a
 * stateless set of curves that map an amount to a value between start and end.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {

	/// <summary>
	/// Orbit angle in radians, fed to Cos and Sin; it grows by speed times frame time and is never
	/// wrapped.
	/// </summary>
	private float currentAngle;
	private Vector2 position;
	/// <summary>
	/// targetFoV, startFoV and timer form one zoom step: timer runs from 0 to 1 while the view
	/// eases from startFoV to targetFoV, both measured without FoVMargin.
	/// </summary>
	private float targetFoV;
	private float startFoV;
	private float timer;
	private Vector3 lookAt = new Vector3();
	/// <summary>
	/// Orbit rate in radians per second; at 20 the camera goes round the full circle in about 2π/20
	/// ≈ 0.31 seconds.
	/// </summary>
	public float speed = 20;
	public float rotateSpeed = 0.002f;
	/// <summary>
	/// Degrees shown beyond the zoom value; with 4, the frustum tests run 4 degrees narrower than
	/// the view that is rendered, which leaves a border around the players.
	/// </summary>
	public float FoVMargin = 4;
	private float delayTimer;
	private Camera c;
	private float aspectRatio;
	private float tanFov;

	private bool reverse = true;

	// Use this for initialization
	void Start () {
		currentAngle = 0;
		c = GetComponent<Camera>();
		// With target equal to start and timer at 0, the first step eases from a value to itself,
		// so no zoom decision is made until it finishes, about a third of a second later.
		startFoV = c.fieldOfView;
		targetFoV = startFoV;
		aspectRatio = Screen.width / Screen.height;
		tanFov = Mathf.Tan(Mathf.Deg2Rad * Camera.main.fieldOfView / 2);
	}

	/// <summary>
	/// Tests a frustum 2 degrees narrower than the current tested view, then restores the angle; it
	/// returns true when every player's bounds still touch or lie inside it, and true with no
	/// players. Testing 2 degrees while stepping only 0.5 leaves slack, so a finished zoom-in does
	/// not at once trip MustZoomOut.
	/// </summary>
	private bool CanZoomIn() {
		c.fieldOfView -= 2;
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
		c.fieldOfView += 2;
		GuyScript[] guys = FindObjectsOfType<GuyScript>();
		bool must = false;
		foreach(GuyScript g in guys) {
			must |= !(GeometryUtility.TestPlanesAABB(planes, g.transform.collider.bounds));
		}
		return !must;
	}

	/// <summary>
	/// True when any player's bounds lie wholly outside the current, margin-narrowed frustum; with
	/// no players it returns false.
	/// </summary>
	private bool MustZoomOut() {
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
		GuyScript[] guys = FindObjectsOfType<GuyScript>();
		bool must = false;
		foreach(GuyScript g in guys) {
			must |= !(GeometryUtility.TestPlanesAABB(planes, g.transform.collider.bounds));
		}
		return must;
	}
	
	// Update is called once per frame
	void Update () {
		// Narrows the view for this frame's easing and frustum tests; the margin is added back
		// after the orbit position is computed, before the frame is drawn.
		c.fieldOfView -= FoVMargin;
		GuyScript[] guys = FindObjectsOfType<GuyScript>();
		Vector3 average = new Vector3();
		foreach(GuyScript g in guys) average += g.transform.position;
		average /= guys.Length;
		// Flattens the mean onto the ground plane, so the players' heights do not move the aim.
		average.y = 0;
		// Closes 10% of the remaining gap each frame; e.g. a gap of 10 becomes 9, then 8.1, so the
		// aim lags and stays smooth. With no players there is no mean, and the aim stays.
		if(guys.Length > 0) lookAt = lookAt + ((average - lookAt) * 0.1f);

		// Advances the running zoom step; a step that widens the view moves at 3 per second and
		// ends in a third of a second, while a step that narrows it moves at 1 per second and
		// takes a full second.
		if(timer < 1) {
			// This local shadows the speed field; the orbit angle below still uses the field.
			float speed = 3;
			if(targetFoV < c.fieldOfView) speed = 1;
			timer += Time.deltaTime * speed;
			// Clamping to 1 makes the ease land exactly on targetFoV and sends the next frame into
			// the else branch.
			if(timer > 1) timer = 1;
			c.fieldOfView = EaseFunctions.ease(EaseFunctions.EaseFunction.LINEAR, startFoV, targetFoV, timer);
		} else {
			// Widening takes precedence over narrowing; a new step starts from the current tested
			// angle, e.g. a step from 60 targets 60.5.
			if(MustZoomOut()) {
				timer = 0;
				targetFoV += 0.5f;
				startFoV = c.fieldOfView;
			} else if(CanZoomIn()) {
				timer = 0;
				targetFoV -= 0.5f;
				startFoV = c.fieldOfView;
			}
		}
		// Uses the field speed, not the local zoom rate.
		currentAngle += Time.deltaTime * speed;

		float height = 15;
		transform.LookAt(new Vector3(5, 0, 5));
		float r = 16;
		
		// A circle of radius 16 at height 15 around (5, 5); at angle 0 the camera sits at (21, 15,
		// 5).
		Vector3 newPos = new Vector3(5 + Mathf.Cos(currentAngle) * r, height, 5 + Mathf.Sin(currentAngle) * r);
		// Restores the margin taken off at the start of Update, so the rendered view is the eased
		// value plus FoVMargin.
		c.fieldOfView += FoVMargin;

		transform.position = newPos;
		// Aims after moving, so the rotation matches this frame's position.
		transform.LookAt(lookAt);
	}
}



public static class EaseFunctions {
	public enum EaseFunction {
		LINEAR,
		EASEINQUAD,
		EASEOUTQUAD,
		EASEINOUTQUAD,
		EASEINCUBIC,
		EASEOUTCUBIC,
		EASEINOUTCUBIC,
		EASEINQUART,
		EASEOUTQUART,
		EASEINOUTQUART,
		EASEINQUINT,
		EASEOUTQUINT,
		EASEINOUTQUINT,
		EASEINSINE,
		EASEOUTSINE,
		EASEINOUTSINE,
		EASEINEXPONENTIAL,
		EASEOUTEXPONENTIAL,
		EASEINOUTEXPONENTIAL,
		EASEINCIRCLE,
		EASEOUTCIRCLE,
		EASEINOUTCIRCLE,
		EASEINELASTIC,
		EASEOUTELASTIC,
		EASEINOUTELASTIC,
		EASEINBACK,
		EASEOUTBACK,
		EASEINOUTBACK,
		EASEINBOUNCE,
		EASEOUTBOUNCE,
		EASEINOUTBOUNCE
	}

	/// <summary>
	/// Throws System.Exception when the condition is false; clamp, the circle curves and the ease
	/// dispatcher use it as a precondition check.
	/// </summary>
	private static void assert(bool condition) {
		if(!condition) throw new System.Exception("Assert failed");
	}

	/// <summary>
	/// Dispatches to the curve named by f, passing period 0.3 to the elastic curves and overshoot
	/// 1.70158 to the back curves. The default case throws through assert, so an integer cast
	/// outside the enum raises an exception instead of returning end.
	/// </summary>
	public static float ease(EaseFunction f, float start, float end, float amount) {
		float ret = end;
		switch(f) {
		case EaseFunction.LINEAR:
			ret = EaseFunctions.lerp(start, end, amount);
			break;
		case EaseFunction.EASEINQUAD:
			ret = EaseFunctions.easeInQuad(start, end, amount);
			break;
		case EaseFunction.EASEOUTQUAD:
			ret = EaseFunctions.easeOutQuad(start, end, amount);
			break;
		case EaseFunction.EASEINOUTQUAD:
			ret = EaseFunctions.easeInOutQuad(start, end, amount);
			break;
		case EaseFunction.EASEINCUBIC:
			ret = EaseFunctions.easeInCubic(start, end, amount);
			break;
		case EaseFunction.EASEOUTCUBIC:
			ret = EaseFunctions.easeOutCubic(start, end, amount);
			break;
		case EaseFunction.EASEINOUTCUBIC:
			ret = EaseFunctions.easeInOutCubic(start, end, amount);
			break;
		case EaseFunction.EASEINQUART:
			ret = EaseFunctions.easeInQuart(start, end, amount);
			break;
		case EaseFunction.EASEOUTQUART:
			ret = EaseFunctions.easeOutQuart(start, end, amount);
			break;
		case EaseFunction.EASEINOUTQUART:
			ret = EaseFunctions.easeInOutQuart(start, end, amount);
			break;
		case EaseFunction.EASEINQUINT:
			ret = EaseFunctions.easeInQuint(start, end, amount);
			break;
		case EaseFunction.EASEOUTQUINT:
			ret = EaseFunctions.easeOutQuint(start, end, amount);
			break;
		case EaseFunction.EASEINOUTQUINT:
			ret = EaseFunctions.easeInOutQuint(start, end, amount);
			break;
		case EaseFunction.EASEINSINE:
			ret = EaseFunctions.easeInSine(start, end, amount);
			break;
		case EaseFunction.EASEOUTSINE:
			ret = EaseFunctions.easeOutSine(start, end, amount);
			break;
		case EaseFunction.EASEINOUTSINE:
			ret = EaseFunctions.easeInOutSine(start, end, amount);
			break;
		case EaseFunction.EASEINEXPONENTIAL:
			ret = EaseFunctions.easeInExpo(start, end, amount);
			break;
		case EaseFunction.EASEOUTEXPONENTIAL:
			ret = EaseFunctions.easeOutExpo(start, end, amount);
			break;
		case EaseFunction.EASEINOUTEXPONENTIAL:
			ret = EaseFunctions.easeInOutExpo(start, end, amount);
			break;
		case EaseFunction.EASEINCIRCLE:
			ret = EaseFunctions.easeInCirc(start, end, amount);
			break;
		case EaseFunction.EASEOUTCIRCLE:
			ret = EaseFunctions.easeOutCirc(start, end, amount);
			break;
		case EaseFunction.EASEINOUTCIRCLE:
			ret = EaseFunctions.easeInOutCirc(start, end, amount);
			break;
		case EaseFunction.EASEINELASTIC:
			ret = EaseFunctions.easeInElastic(start, end, amount, 0.3f);
			break;
		case EaseFunction.EASEOUTELASTIC:
			ret = EaseFunctions.easeOutElastic(start, end, amount, 0.3f);
			break;
		case EaseFunction.EASEINOUTELASTIC:
			ret = EaseFunctions.easeInOutElastic(start, end, amount, 0.3f);
			break;
		case EaseFunction.EASEINBACK:
			ret = EaseFunctions.easeInBack(start, end, amount, 1.70158f);
			break;
		case EaseFunction.EASEOUTBACK:
			ret = EaseFunctions.easeOutBack(start, end, amount, 1.70158f);
			break;
		case EaseFunction.EASEINOUTBACK:
			ret = EaseFunctions.easeInOutBack(start, end, amount, 1.70158f);
			break;
		case EaseFunction.EASEINBOUNCE:
			ret = EaseFunctions.easeInBounce(start, end, amount);
			break;
		case EaseFunction.EASEOUTBOUNCE:
			ret = EaseFunctions.easeOutBounce(start, end, amount);
			break;
		case EaseFunction.EASEINOUTBOUNCE:
			ret = EaseFunctions.easeInOutBounce(start, end, amount);
			break;
		default:
			assert(false);
			break;
		}
		return ret;
	}

	/// <summary>
	/// Bounds are inclusive, e.g. clamp(1.2, 0, 1) gives 1 and clamp(-0.1, 0, 1) gives 0; it throws
	/// if min exceeds max.
	/// </summary>
	public static float clamp(float value, float min, float max) 
	{
		assert (min <= max);
		
		if (value <= min) 
		{
			return min;
		}
		if (value >= max) 
		{
			return max;
		}
		
		return value;
	}

	public static float lerp(float start, float end, float amount) 
	{
		// The amount is clamped, so start 10, end 20 and amount 1.5 give 20 rather than 25.
		amount = EaseFunctions.clamp(amount, 0, 1);
		return start + (end - start) * amount;   
	}

	/// <summary>
	/// This curve and every one through easeInOutExpo clamp the amount first, so input outside 0..1
	/// holds at the value for 0 or 1; at 0.5 this one covers a quarter of the distance.
	/// </summary>
	public static float easeInQuad(float start, float end, float amount) 
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		return (end - start) * amount * amount + start;
	}
	
	public static float easeOutQuad(float start, float end, float amount)
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		// Expands to distance × t × (2 − t); at t 0.5 that is 0.75 of the way.
		return -(end - start) * amount * amount + 2 * (end - start) * amount + start;
	}
	
	public static float easeInOutQuad(float start, float end, float amount) 
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		
		// At exactly 0.5 the second branch runs with temp 0 and returns the midpoint, matching the
		// first branch's limit of 2 × 0.25 = 0.5; at amount 1 it gives −0.5 + 1 + 0.5 = 1.
		if (amount < 0.5F) 
		{
			return (2 * (end - start) * amount * amount) + start;
		}
		
		float temp = amount - 0.5F;
		return (-2 * (end - start) * temp * temp) + 2 * (end - start) * temp + (end - start) / 2 + start;
	}
	
	public static float easeInCubic(float start, float end, float amount) 
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		return (end - start) * Mathf.Pow(amount, 3) + start;
	}
	
	public static float easeOutCubic(float start, float end, float amount) 
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		// (t − 1)³ + 1 mirrors the cubic in, so at t 0.5 it gives 0.875.
		return (end - start) * (Mathf.Pow(amount - 1, 3) + 1) + start;
	}
	
	public static float easeInOutCubic(float start, float end, float amount) 
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		
		// Each half is a cubic in 2t scaled to half the distance; at t 0.75, (2t − 2)³ is −0.125,
		// so the result is (−0.125 + 2) / 2 = 0.9375 of the way.
		if (2 * amount < 1) 
		{
			return (end - start) / 2 * Mathf.Pow(2 * amount, 3) + start;
		}
		
		return (end - start) / 2 * (Mathf.Pow(2 * amount - 2, 3) + 2) + start;
	}
	
	public static float easeInQuart(float start, float end, float amount) 
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		return (end - start) * Mathf.Pow(amount, 4) + start;
	}
	
	public static float easeOutQuart(float start, float end, float amount)
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		// Equal to 1 − (t − 1)⁴ of the distance, which reaches exactly end at t 1.
		return -(end - start) * (Mathf.Pow(amount - 1, 4) - 1) + start;
	}
	
	public static float easeInOutQuart(float start, float end, float amount) {
		amount = EaseFunctions.clamp(amount, 0, 1);
		
		if (2 * amount < 1) 
		{
			return (end - start) / 2 * Mathf.Pow(2 * amount, 4) + start;
		}
		
		// The second half mirrors the first around the midpoint; at t 1 it gives −(0 − 2) / 2 = 1.
		return -(end - start) / 2 * (Mathf.Pow(2 * amount - 2, 4) - 2) + start;
	}
	
	public static float easeInQuint(float start, float end, float amount)
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		return (end - start) * Mathf.Pow(amount, 5) + start;
	}
	
	public static float easeOutQuint(float start, float end, float amount)
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		return (end - start) * (Mathf.Pow(amount - 1, 5) + 1) + start;
	}
	
	public static float easeInOutQuint(float start, float end, float amount) 
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		
		if (2 * amount < 1) 
		{
			return (end - start) / 2 * Mathf.Pow(2 * amount, 5) + start;
		}
		
		return (end - start) / 2 * (Mathf.Pow(2 * amount - 2, 5) + 2) + start;
	}
	
	
	public static float easeInSine(float start, float end, float amount) 
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		// At t 1, cos(π/2) is 0, so the full distance is covered.
		return (end - start) * (1 - Mathf.Cos(amount * Mathf.PI / 2)) + start;
	}
	
	public static float easeOutSine(float start, float end, float amount) 
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		return (end - start) * Mathf.Sin(amount * Mathf.PI / 2) + start;
	}
	
	public static float easeInOutSine(float start, float end, float amount) 
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		// At t 0.5, cos(π/2) is 0, so the result is exactly the midpoint.
		return (end - start) / 2 * (1 - Mathf.Cos(amount * Mathf.PI)) + start;
	}
	
	public static float easeInExpo(float start, float end, float amount) {
		amount = EaseFunctions.clamp(amount, 0, 1);
		// At amount 0 this gives 2⁻¹⁰ = 1/1024 of the distance past start rather than start
		// itself; easeOutExpo likewise stops 1/1024 short of end at amount 1.
		return (end - start) * Mathf.Pow(2, 10 * (amount - 1)) + start;
	}
	
	public static float easeOutExpo(float start, float end, float amount) 
	{
		amount = EaseFunctions.clamp(amount, 0, 1);
		return (end - start) * (-Mathf.Pow(2, -10 * amount) + 1) + start;
	}
	
	public static float easeInOutExpo(float start, float end, float amount) {
		amount = EaseFunctions.clamp(amount, 0, 1);
		
		// At 0.5 the second branch gives (−1 + 2) / 2 = 0.5, joining the first half at the
		// midpoint.
		if (amount * 2 < 1)
		{ 
			return (end - start) / 2 * Mathf.Pow(2, 10 * (amount * 2 - 1)) + start;
		}
		
		return (end - start) / 2 * (-Mathf.Pow(2, -10 * (amount * 2 - 1)) + 2) + start;
	}
	
	public static float easeInCirc(float start, float end, float amount) 
	{
		// These circle curves assert only amount ≥ 0 and do not clamp; above 1, 1 − amount² goes
		// negative under the square root, so callers keep amount within 0..1.
		assert (amount >= 0);
		return (end - start) * (1 - Mathf.Sqrt(1 - (amount * amount))) + start;   
	}
	
	public static float easeOutCirc(float start, float end, float amount) 
	{
		assert (amount >= 0);
		return (end - start) * Mathf.Sqrt(1 - ((amount - 1) * (amount - 1))) + start;
	}
	
	public static float easeInOutCirc(float start, float end, float amount)
	{
		assert (amount >= 0);
		// Each half is a quarter circle in 2t scaled to half the distance.
		if (amount * 2 < 1) 
		{
			return (end - start) / 2 * (1 - Mathf.Sqrt(1 - (amount * 2) * (amount * 2))) + start;
		}
		return (end - start) / 2 * (Mathf.Sqrt(1 - ((amount * 2 - 2) * (amount * 2 - 2))) + 1) + start;   
	}
	
	/// <summary>
	/// Here a is start, b the distance and d the period; amounts 0 and 1 return start and end
	/// exactly. For any nonzero b, c becomes b and s works out to period/4, since asin(b/b) is π/2;
	/// with b zero, c becomes 0.0001 and s stays 0.
	/// </summary>
	public static float easeInElastic(float start, float end, float amount, float period) 
	{
		float p = amount;
		float a = start;
		float b = end - start;
		float t = 1;
		float c = 0;
		float d = period;
		
		if (p == 0)
		{
			return a;
		}
		if ((p /= t) == 1) 
		{
			return a + b;
		}
		float s = 0;
		if (c < Mathf.Abs(b)) 
		{
			c = b; 
			s = d / 4;
		}
		if (c == 0)
		{
			c = 0.0001f;
		}
		else
		{
			s = d / (2 * Mathf.PI) * Mathf.Asin(b / c);
		}
		// The p −= 1 inside Pow runs before Sin reads p, since C# evaluates operands left to
		// right, so both terms use amount − 1; as amount nears 1 the sine nears −1 and the value
		// tends to start + b.
		return -(c * Mathf.Pow(2, 10 * (p -= 1)) * Mathf.Sin((p * t - s) * (2 * Mathf.PI) / d)) + a;
	}
	
	/// <summary>
	/// Only amount 1 is short-circuited; at amount 0 the sine is sin(−π/2) = −1, so the formula
	/// gives −b + b + a, which is start. The swing around end shrinks by 2^(−10p).
	/// </summary>
	public static float easeOutElastic(float start, float end, float amount, float period) 
	{
		float p = amount;
		float a = start;
		float b = end - start;
		float t = 1;
		float c = period;
		
		if ((p /= t) == 1)
		{
			return a + b;
		}
		
		float s1 = c / 4;
		
		return (b * Mathf.Pow(2, -10 * p) * Mathf.Sin((p * t - s1) * (2 * Mathf.PI) / c) + b + a);
	}
	
	public static float easeInOutElastic(float start, float end, float amount, float period) 
	{
		float p = amount;
		float a = start;
		float b = end - start;
		float t = 1;
		float c = period;
		
		if (p == 0)
		{
			return a;
		}
		
		// p is doubled here, so amount 1 becomes 2 and returns end exactly; the first half swings
		// near start with growing size, the second near end with shrinking size.
		if ((p /= (t / 2)) == 2)
		{
			return a + b;
		}
		
		float s1 = c / 4;
		
		if (p < 1f)
		{
			// As in easeInElastic, p is reduced by 1 inside Pow before Sin reads it.
			return -0.5f * (b * Mathf.Pow(2, 10 * (p -= 1)) * Mathf.Sin((p * t - s1) * (2 * Mathf.PI) / c)) + a;
		}
		
		return b * Mathf.Pow(2, -10 * (p -= 1)) * Mathf.Sin((p * t - s1) * (2 * Mathf.PI) / c) * 0.5f + b + a;
	}
	
	public static float easeInBack(float start, float end, float amount, float overshoot) 
	{
		// No clamp; the factor (s + 1)t − s is negative while t is below s/(s + 1), about 0.63 for
		// 1.70158, so the value first dips below start before reaching end at t 1.
		return (end - start) * amount * amount * ((overshoot + 1) * amount - overshoot) + start;   
	}
	
	public static float easeOutBack(float start, float end, float amount, float overshoot) 
	{
		// At t 0 the bracket is 1 × (−1) + 1 = 0, giving start; it passes beyond end before
		// settling on it at t 1.
		return (end - start) * ((amount - 1) * (amount - 1) * ((overshoot + 1) * (amount - 1) + overshoot) + 1) + start;
	}
	
	public static float easeInOutBack(float start, float end, float amount, float overshoot) {
		// The amount is doubled and the overshoot scaled by 1.525, so each half runs the back
		// shape over half the distance; the second half shifts amount by −2.
		amount *= 2;
		overshoot *= 1.525f;
		if (amount < 1)
		{
			return (end - start) / 2 * (amount * amount * ((overshoot + 1) * amount - overshoot)) + start;
		}
		amount -= 2;
		return (end - start) / 2 * (amount * amount * ((overshoot + 1) * amount + overshoot) + 2) + start;
	}
	
	/// <summary>
	/// Four upward parabolas 7.5625(t − c)² + h; 7.5625 is 2.75², so the first reaches full
	/// distance at t = 1/2.75. The later ones dip to 0.75, 0.9375 and 0.984375 and return to 1 at
	/// their right edge. The amount is not clamped.
	/// </summary>
	public static float easeOutBounce(float start, float end, float amount) {
		
		if (amount < 1 / 2.75f) 
		{
			return (end - start) * (7.5625f * amount * amount) + start;
		}
		else if (amount < 2 / 2.75f) 
		{
			// The amount −= inside the product shifts amount before the second factor reads it, so
			// both factors use the shifted value and the term is a square.
			return (end - start) * (7.5625f * (amount -= 1.5f / 2.75f) * amount + 0.75f) + start;
		}
		else if (amount < 2.5f / 2.75f)
		{
			return (end - start) * (7.5625f * (amount -= 2.25f / 2.75f) * amount + 0.9375f) + start;
		}
		
		return (end - start) * (7.5625f * (amount -= 2.625f / 2.75f) * amount + 0.984375f) + start;
	}
	
	public static float easeInBounce(float start, 
	                                 float end, float amount) 
	{
		// Mirrors easeOutBounce in time and value; at t 0, easeOutBounce at 1 gives 0.015625 +
		// 0.984375 = the full distance, so the result is start.
		return end - start - easeOutBounce(0, end - start, 1 - amount) + start;
	}
	
	public static float easeInOutBounce(float start, float end, float amount) 
	{
		// Doubles the amount: the first half bounces in from start to the midpoint start +
		// distance/2, the second bounces out from there to end.
		amount *= 2;
		if (amount < 1)
		{ 
			return easeInBounce(start, start + (end - start) / 2, amount);
		}
		
		return easeOutBounce(start + (end - start) / 2, end, amount - 1);
	}
	/// <summary>
	/// Each axis is eased on its own with the same curve and amount; the Vector2 overload works the
	/// same way.
	/// </summary>
	public static Vector3 ease(EaseFunction f, Vector3 start, Vector3 end, float amount) {
		Vector3 ret = new Vector3();
		ret.x = ease(f, start.x, end.x, amount);
		ret.y = ease(f, start.y, end.y, amount);
		ret.z = ease(f, start.z, end.z, amount);
		return ret;
	}

	public static Vector2 ease(EaseFunction f, Vector2 start, Vector2 end, float amount) {
		Vector2 ret = new Vector2();
		ret.x = ease(f, start.x, end.x, amount);
		ret.y = ease(f, start.y, end.y, amount);
		return ret;
	}
}
