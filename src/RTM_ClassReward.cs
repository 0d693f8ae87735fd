/*
 * Holds a cash and XP amount as a pair.
 */
using UnityEngine;

public class RTM_ClassReward {
	public int cash;
	public int xp;
	
	public RTM_ClassReward(int c, int x) {
		cash = c;
		xp = x;
	}
}
