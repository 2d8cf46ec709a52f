// Stand-in for UnityEngine.LayerMask (layer names: Unity's built-in ones plus those the host adds).

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
		}

		private int mask;

		public int value
		{
			get { return mask; }
			set { mask = value; }
		}

		public static implicit operator int(LayerMask m)
		{
			return m.mask;
		}

		public static implicit operator LayerMask(int v)
		{
			LayerMask m = new LayerMask();
			m.mask = v;
			return m;
		}

		// Host side: names a user layer (what Unity's tag manager holds).
		public static void SetLayerName(int layer, string name)
		{
			names[layer] = name;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < names.Length; i++)
				if (names[i] != null && names[i] == layerName) return i;
			return -1;
		}
	}
}
