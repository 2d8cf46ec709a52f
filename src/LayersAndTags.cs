using UnityEngine;

//Java-> Since one cannot declare static fields in a non-static inner class, we had to wrap the constant fields of the
//nested classes with another wrapper class.
//In Unity, this class must be subclassed from MonoBehaviour if it is to be placed on a game object.
public class LayersAndTags : MonoBehaviour
{
	public class Layer
	{
		public const string DEFAULT = "Default";
		public const string LINES = "Lines";
		public const string UI = "UI";
	}

	public class Tag
	{
		public const string ANNIHILATOR = "Annihilator";
		public const string FLOOR = "Floor";
		public const string METEOR = "Meteor";
		public const string LINE_NODE = "LineNode";
		public const string BLOCK_MOVER = "BlockMover";
		public const string BLOCK_MOVER_SIDE = "BlockMoverSide";
		public const string AIM_NODE = "AimNode";
		public const string FORCE_FIELD_WALL = "ForceFieldWall";
		public const string INSIDE_SPHERE = "InsideSphere";
		public const string WEDGE = "Wedge";
	}
}
