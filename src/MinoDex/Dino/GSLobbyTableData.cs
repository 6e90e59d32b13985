/*
 * Declares two classes with no members.
 */
using UnityEngine;
using SimpleJSON;

namespace MinoDex.Dino {
	public class Dino_ArcadeLobbyTableData {

	}

	public class Dino_ArcadeTableData {

	}
    
}
