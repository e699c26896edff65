/*
 * Places a name label, with an optional counter, over the controlled character of each side, and
 * moves it every update by projecting the character's 3D position into the main camera's world
 * space. Init must run first: it picks which side 1 label object is used (opponentObjNo) and sets
 * the vertical offsets, based on whether the save data selects multiplayer mode. UpdateNameObj
 * then shows, names and positions the side 0 label and the chosen side 1 label. SetCnt, HideCnt
 * and GetCharacterName route a team number to those same two labels.
 */
using UnityEngine;

public class CharacterNameManager : SingletonCustom<CharacterNameManager> {
	[System.Serializable]
	public struct CharacterNameList {
		public CharacterName[] characterName;
	}
	[SerializeField][Header("キャラ名")]
	private CharacterNameList[] characterNameList;
	/// <summary>
	/// Which side 1 label is in use: 1 in multiplayer and 0 otherwise. Only Init sets it.
	/// </summary>
	private int opponentObjNo;
	/// <summary>
	/// Vertical offset per side in main camera world units. The side 0 label is moved down by
	/// element 0 and the side 1 label up by element 1.
	/// </summary>
	private float[] showPosOffset = new float[2];

	public void Init() {
		if( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ) ) {
			characterNameList[0].characterName[0].ChangeBackMultiColor();
			for( int i = 0; i < showPosOffset.Length; i++ ) {
				showPosOffset[i] = 85;
			}

			opponentObjNo = 1;
		} else {
			showPosOffset[0] = 60;
			showPosOffset[1] = 90;
			opponentObjNo = 0;
		}
		// Labels get true outside multiplayer and false in it. This must come after opponentObjNo
		// is set, since GetCharacterName reads it for team 1.
		GetCharacterName(0).Init( !GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ) );
		GetCharacterName(1).Init( !GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ) );
	}

	public void UpdateNameObj() {
		CharacterScript characterScript;
		for( int loop = 0;loop < 2;loop++ ) {
			if( loop == 0 ) {
				characterScript = MainCharacterManager.Instance.GetControlChara(0);

				// The label is hidden while the character is hidden or the game is in
				// SET_INTERVAL, and its text and position are only refreshed while it is visible.
				characterNameList[0].characterName[0].gameObject.SetActive( !characterScript.CheckCharaHide() && !MainGameManager.Instance.CheckGameState( MainGameManager.GameState.SET_INTERVAL ) );

				if( characterNameList[0].characterName[0].gameObject.activeSelf ) {
					characterNameList[0].characterName[0].SetName( characterScript.GetUniformNumber() + ". " + characterScript.GetName() );

					// World to screen through the 3D field camera, then screen back to world
					// through the main camera, so the label lands over the character. The shared
					// CalcManager.mCalcVector3 is overwritten as scratch.
					CalcManager.mCalcVector3 = FieldManager.Instance.Get3dCamera().WorldToScreenPoint( characterScript.GetPos() );
					CalcManager.mCalcVector3 = GlobalCameraManager.Instance.GetMainCamera<Camera>().ScreenToWorldPoint( CalcManager.mCalcVector3 );

					// Outside multiplayer this puts the side 0 label 60 units below the character;
					// in multiplayer it is 85.
					CalcManager.mCalcVector3.y -= showPosOffset[loop];
					characterNameList[0].characterName[0].transform.SetPosition( CalcManager.mCalcVector3.x, CalcManager.mCalcVector3.y, characterNameList[0].characterName[0].transform.position.z );
				}
			} else {
				characterScript = null;
				// Side 1 only gets a label when slot 1 is a player. Otherwise characterScript
				// stays null and the label is switched off.
				if( MainCharacterManager.Instance.IsPlayer( loop ) ) {
					characterScript = MainCharacterManager.Instance.GetControlChara(1);
				}

				characterNameList[1].characterName[opponentObjNo].gameObject.SetActive(	characterScript != null && 
																						!characterScript.CheckCharaHide() && 
																						!MainGameManager.Instance.CheckGameState( MainGameManager.GameState.SET_INTERVAL ) );

				if( characterNameList[1].characterName[opponentObjNo].gameObject.activeSelf ) {
					characterNameList[1].characterName[opponentObjNo].gameObject.SetActive(characterScript != null);

					if( characterScript != null ) {
						characterNameList[1].characterName[opponentObjNo].SetName( characterScript.GetUniformNumber() + ". " + characterScript.GetName() );

						CalcManager.mCalcVector3 = FieldManager.Instance.Get3dCamera().WorldToScreenPoint( characterScript.GetPos() );
						CalcManager.mCalcVector3 = GlobalCameraManager.Instance.GetMainCamera<Camera>().ScreenToWorldPoint( CalcManager.mCalcVector3 );

						CalcManager.mCalcVector3.y += showPosOffset[loop];
						characterNameList[1].characterName[opponentObjNo].transform.SetPosition( CalcManager.mCalcVector3.x, CalcManager.mCalcVector3.y, characterNameList[1].characterName[opponentObjNo].transform.position.z );
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows _num on the given team's label and hides the other team's counter, so at most one of
	/// the two shows. Any _teamNo other than 0 means side 1.
	/// </summary>
	public void SetCnt( int _teamNo, int _num ) {
		if( _teamNo == 0 ) {
			characterNameList[0].characterName[0].SetCnt( _num );
			characterNameList[1].characterName[ opponentObjNo ].HideCnt();
		} else {
			characterNameList[1].characterName[opponentObjNo].SetCnt( _num );
			characterNameList[0].characterName[0].HideCnt();
		}
	}

	public void HideCnt( int _teamNo ) {
		if( _teamNo == 0 ) {
			characterNameList[0].characterName[0].HideCnt();
		} else {
			characterNameList[1].characterName[ opponentObjNo ].HideCnt();
		}
	}

	public CharacterName GetCharacterName( int _teamNo ) {
		if( _teamNo == 0 ) {
			return characterNameList[0].characterName[0];
		} else {
			return characterNameList[1].characterName[ opponentObjNo ];
		}
	}
}
