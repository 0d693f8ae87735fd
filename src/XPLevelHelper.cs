using UnityEngine;

public class XPLevelHelper  {

	static float d; //constant for new level
	const float a = 1/3f; //x^1/3
	const float b = 1/2f; //x^1/2
	const float c = 1/6f; 
	const int xpConst = 25; //xp constant
	const float f = -0.69444f;

	static float g; 
	static float h;
	static float r;
	static float s;
	static float t;
	static float u; 


	/// <summary>
	/// Gets the XP level calculated.
	/// </summary>
	/// <returns>The level for XP.</returns>
	/// <param name="XP">XP.</param>
	public static int GetLevelForXP(int XP) {
		// XP below 25 is level 0; there the cubic has three real roots and the formula below
		// would take the square root of a negative value.
		if (XP < XPLevelHelper.xpConst)
			return 0;
		// Integer division happens before the float cast, so the remainder is dropped.
		d = -(XP / XPLevelHelper.xpConst);
		
		CalcG();
		CalcH();
		CalcR();
		CalcS();
		CalcT();
		CalcU();

		// Cardano's formula solves the cubic for cumulative XP; the fractional result is floored
		// to a whole level.
		int newLevel = Mathf.FloorToInt((s + u - b));
		return newLevel;
	}

	/// <summary>
	/// Gets the cummulative XP required for level.
	/// </summary>
	/// <returns>The cumulative XP required for level.</returns>
	/// <param name="l">Level</param>
	public static int GetCumulativeXPForLevel(int l) {
		// Sum of squares l(l+1)(2l+1); level 2 gives 2*3*5 = 30, so 25*30/6 = 125 XP. Int overflow
		// comes at large levels.
		int sumofN = (l *(l+1)* (2*l + 1));
		int XP = XPLevelHelper.xpConst * sumofN/6;
		return XP;

	}


	private static void CalcG () {
		float CubedConst = 2 * Mathf.Pow(1.5f, 3); //2*(1.5)^3
		float AConstSquared = 0.75f / Mathf.Pow(XPLevelHelper.a, 2); // (0.75)/(x^2/3)
		float pa = (27 * XPLevelHelper.d)/XPLevelHelper.a;
		 XPLevelHelper.g = (CubedConst - AConstSquared + pa) / 27;
	}

	private static void CalcH () {
		float gd = Mathf.Pow(XPLevelHelper.g,2) / 4; //(q^2/4)
		float rd = Mathf.Pow(XPLevelHelper.f,3) / 27; //(p^3/27)
		XPLevelHelper.h = (gd + rd);
	}

	private static void CalcR() {
		float hd = -(XPLevelHelper.g / 2);
		float gd = Mathf.Pow(XPLevelHelper.h, b);
		XPLevelHelper.r = (hd + gd);
	}

	private static void CalcS() {
		// Mathf.Pow of a negative base with a 1/3 power gives NaN, so this path depends on r
		// staying non-negative.
		XPLevelHelper.s = Mathf.Pow (XPLevelHelper.r, a);
	}


	private static void CalcT () {
		float gd = -(XPLevelHelper.g / 2);
		float hd = -Mathf.Pow(XPLevelHelper.h, XPLevelHelper.b);
		XPLevelHelper.t = (gd + hd);
	}

	private static void CalcU() {
		XPLevelHelper.u = Mathf.Pow (XPLevelHelper.t, XPLevelHelper.a);
	}


}
