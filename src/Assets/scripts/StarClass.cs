using UnityEngine;

public class StarClass {

	//Saves the stars earned for a level under the key that the level selection reads
	public static void SetStars(int level, float time, float star1, float star2, float star3)
	{
		int stars = 0;
		// Time is time left: more left gives more stars, and under star3 gives 0.
		if (time >= star1)
			stars = 3;
		else if (time >= star2)
			stars = 2;
		else if (time >= star3)
			stars = 1;

		PlayerPrefs.SetInt ("level" + level + "stars", stars);
	}
}
