/*
 * Builds an AnimationCurve from paired X and Y arrays when Generate curve is chosen from the
 * component's context menu.
 */
using UnityEngine;


namespace Prism.Utils{
	public class PrismAnimCurveCreator : MonoBehaviour {

		public float[] curvePointsX;
		public float[] curvePointsY;

		public AnimationCurve thisCurve;

		[ContextMenu ("Generate curve")]
		void GenerateCurve(){
			
			thisCurve = new AnimationCurve();

			for (int i = 0; i < curvePointsX.Length; i++)
					thisCurve.AddKey(curvePointsX[i], curvePointsY[i]);
			}
	}
}
