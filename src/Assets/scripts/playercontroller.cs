/*
 * Holds only one static integer, coinscore, with no behaviour.
 */
using UnityEngine;

public class playercontroller : MonoBehaviour {

	public static int coinscore;
}
