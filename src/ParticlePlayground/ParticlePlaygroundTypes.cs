/*
 * Declares the option enums and event delegate types for the ParticlePlayground namespace; there
 * is no logic here, so each value's effect lies with the code that reads it. Members number from
 * zero in declaration order, and Unity serializes enum fields by that integer, so inserting or
 * reordering members changes the meaning of saved settings.
 */
using UnityEngine;

namespace ParticlePlayground
{
	/// <summary>
	/// Types of sorting available for User sources.
	/// </summary>
	public enum SORTINGC
	{
		Scrambled,
		ScrambledLinear,
		Burst,
		Linear,
		Reversed,
		NearestNeighbor,
		NearestNeighborReversed,
		Custom
	}
	
	// Mask sorting
	public enum MASKSORTINGC
	{
		Linear,
		Reversed,
		Scrambled
	}
	
	/// <summary>
	/// Types of sorting available for target object.
	/// </summary>
	public enum TARGETSORTINGC
	{
		/// <summary>
		/// Linear is 1 here, 0 in MASKSORTINGC and 3 in SORTINGC, so the three sorting enums cannot
		/// be converted into each other by integer cast.
		/// </summary>
		Scrambled,
		Linear,
		Reversed,
	}
	
	// !Collider type
	public enum COLLISIONTYPEC
	{
		Physics3D,
		Physics2D
	}

	public enum SOURCEC {
		State,
		Transform,
		WorldObject,
        SkinnedWorldObject,
		Script,
		Paint,
		Projection,
        Spline
    }

	/// <summary>
	/// Option for playground center.
	/// </summary>
	public enum PLAYGROUNDORIGINC
	{
		/// <summary>
		/// Nine anchors in row-major order: value / 3 gives the row and value % 3 the column, e.g.
		/// MiddleRight = 5 gives row 1, column 2.
		/// </summary>
		TopLeft,
		TopCenter,
		TopRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		BottomLeft,
		BottomCenter,
		BottomRight
	}
	
	public enum BRUSHDETAILC
	{
		Perfect,
		High,
		Medium,
		Low
	}
	
	public enum COLORSOURCEC
	{
		Source,
		LifetimeColor,
		LifetimeColors
	}
	
	public enum COLORMETHOD
	{
		Lifetime,
		ParticleArray
	}
	
	public enum INDIVIDUALTRANSITIONTYPEC
	{
		Inherit,
		Linear,
		EaseIn,
		EaseOut
	}
	
	public enum MANIPULATORPROPERTYTYPEC
	{
		/// <summary>
		/// None is 0, so an uninitialized field of this type reads as None; the same holds for
		/// MANIPULATORTYPEC and TURBULENCETYPE.
		/// </summary>
		None,
		Color,
		Velocity,
		AdditiveVelocity,
		Size,
		Target,
		Death,
		Attractor,
		Gravitational,
		Repellent,
		LifetimeColor,
		Vortex,
		MeshTarget,
		SkinnedMeshTarget,
		Turbulence,
		StateTarget,
		SplineTarget,
		Math
	}
	
	public enum MANIPULATORPROPERTYTRANSITIONC
	{
		None,
		Lerp,
		Linear
	}
	
	public enum MANIPULATORTYPEC
	{
		/// <summary>
		/// Attractor is 1 here but 7 in MANIPULATORPROPERTYTYPEC, so the shared names do not share
		/// values.
		/// </summary>
		None,
		Attractor,
		AttractorGravitational,
		Repellent,
		Property,
		Combined,
		Vortex
	}
	
	public enum OVERFLOWMODEC
	{
		SourceTransform,
		World,
		SourcePoint
	}
	
	public enum EVENTTYPEC
	{
		Birth,
		Death,
		Collision,
		Time
	}
	
	public enum EVENTINHERITANCEC
	{
		User,
		Particle,
		Source
	}
	
	public enum EVENTBROADCASTC
	{
		Target,
		EventListeners,
		Both
	}
	
	public enum LERPTYPEC
	{
		PositionColor,
		Position,
		Color
	}
	
	public enum MANIPULATORSHAPEC
	{
		Sphere,
		Box,
        Infinite,
    }

	public enum ThreadMethodComponent {
		InsideParticleCalculation,
		OnePerSystem,
		OneForAll
	}
	
	public enum ThreadMethodLocal {
		/// <summary>
		/// Inherit at 0 shifts the rest: NoThreads is 1 here but 0 in ThreadMethod, so mapping
		/// between them by integer cast is off by one.
		/// </summary>
		Inherit,
		NoThreads,
		OnePerSystem,
		OneForAll
	}
	
	public enum ThreadMethod {
		NoThreads,
		OnePerSystem,
		OneForAll,
		Automatic
	}
	
	public enum ThreadPoolMethod {
		ThreadPool,
		PlaygroundPool
	}
	
	public enum NEARESTNEIGHBORORIGINMETHOD {
		SourcePoint,
		Vector3,
		Transform
	}
	
	public enum ScaleMethod {
		Local,
		Lossy
	}
	
	public enum TrailColorMode {
		Lifetime,
		PointArray
	}
	
	public enum TrailUvMode {
		Lifetime,
		PointArray
	}
	
	public enum TrailRenderMode {
		Billboard,
		Horizontal,
		Vertical,
		CustomRenderScale
	}
	
	public enum VELOCITYBENDINGTYPEC {
		SourcePosition,
		ParticleDeltaPosition
	}

	public enum SOURCEBIRTHMETHOD {
		BirthPositions,
		ParticlePositions
	}

	public enum MATHMANIPULATORTYPE {
		Sin,
		Cos,
		Lerp,
		Add,
		Subtract
	}

    public enum MATHMANIPULATORPROPERTY
	{
		Size,
		Rotation,
		Velocity,
		Position
	}

	public enum MATHMANIPULATORCLAMP
	{
		None,
		ClampInValue,
		ClampOutValue
	}

	public enum MINMAXVECTOR3METHOD
	{
		Rectangular,
		RectangularLinear,
		Spherical,
		SphericalLinear
	}
	
	public enum PIXELMODEC
	{
		Bilinear,
		Pixel32
	}
	
	public enum SPLINETARGETMETHOD
	{
		SplineTime,
		ParticleTime
	}

	public enum TURBULENCETYPE
	{
        None,
		Simplex,
		Perlin,
	}

	public enum VALUEMETHOD
	{
		Constant,
		RandomBetweenTwoValues,
	}
	
	public enum ONDONE
	{
		Inactivate,
		Destroy
	}
	
	public enum TransitionType
	{
		StartToMiddle,
		MiddleToEnd,
		StartToEnd
	}
	
	public enum TRANSITIONTYPEC
	{
		/// <summary>
		/// Linear is 0 here but 1 in INDIVIDUALTRANSITIONTYPEC, which puts Inherit first.
		/// </summary>
		Linear,
		EaseIn,
		EaseOut
	}
	
	public enum TrackingMethod
	{
		ManipulatorId,
		ParticleId
	}
	
	public enum FrameType
	{
		Start,
		Middle,
		End
	}
	
	/// <summary>
	/// Each delegate takes one event object and returns void, so several handlers can be combined
	/// on one field with +=.
	/// </summary>
	public delegate void OnPlaygroundParticle( PlaygroundEventParticle particle );

	public delegate void OnPlaygroundFollower( PlaygroundFollower follower );
	
	public delegate void OnPlaygroundTrailPoint( PlaygroundEventTrailPoint trailPoint );
}
