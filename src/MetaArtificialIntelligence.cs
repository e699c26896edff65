/*
 * Keeps throttled, per-team snapshots of match state for the AI. Each refresh, run at most every
 * 0.1 s of accumulated frame time, measures every character's distance to the ball and keeps a
 * nearest-first list per team. It also stores the ball position converted once per team index,
 * and, only while the ball is free, distances to its predicted drop point. The getters read these
 * cached arrays, so they are only as fresh as the last UpdateData. GetSpacePos reads the per-team
 * crowding grids that UpdateCharaDistribution fills, and picks the least crowded cell near a
 * point.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MetaArtificialIntelligence {
	/// <summary>
	/// Wraps one grid of crowding weights. The struct holds only an array reference, so copies of
	/// it share the same cells.
	/// </summary>
	public struct CharaDistribution{
		public int[,] charaDistribution;
		public CharaDistribution(int _xSplit , int _ySplit){
			charaDistribution = new int[_xSplit , _ySplit];
		}
	}
	/// <summary>
	/// Grid resolution; Init divides the field size by these counts, and GetSpacePos clamps cell
	/// indices against them.
	/// </summary>
	private static readonly int DISTRIBUTION_SPLIT_NUM_X = 25;
	private static readonly int DISTRIBUTION_SPLIT_NUM_Y = 41;
	/// <summary>
	/// One grid per team index, 0 and 1.
	/// </summary>
	private CharaDistribution[] charaDistribution = new CharaDistribution[]{
		new CharaDistribution(DISTRIBUTION_SPLIT_NUM_X , DISTRIBUTION_SPLIT_NUM_Y),
		new CharaDistribution(DISTRIBUTION_SPLIT_NUM_X , DISTRIBUTION_SPLIT_NUM_Y)
	};
	/// <summary>
	/// Fraction of the field covered by one cell, e.g. x is 1/25 = 0.04 and y is 1/41.
	/// </summary>
	public Vector2 charaDistributionSplitPer;
	/// <summary>
	/// World size of one cell, used by GetSpacePos to turn a cell index back into a position.
	/// </summary>
	public Vector2 charaDistributionSplitSize;

	/// <summary>
	/// Countdown in seconds. At 0 or below, the next UpdateMethod refreshes immediately.
	/// </summary>
	private float updataInterval = 0;
	private float UPDATA_INTERVAl = 0.1f;

	/// <summary>
	/// Pairs a character index with a distance. The name is filled only for the drop-prediction
	/// list.
	/// </summary>
	public struct CharacterData{
		public int no;
		public float value;
		public string name;
		public CharacterData(int _no , float _value , string _name = ""){
			no = _no;
			value = _value;
			name = _name;
		}
	}
	//チームごとの距離ソートデータ
	private List<CharacterData>[] distanceFromBallOrder = new List<CharacterData>[] { new List<CharacterData>(), new List<CharacterData>() };
	/// <summary>
	/// Nearest-first order to the ball's predicted drop point, per team.
	/// </summary>
	private List<CharacterData>[] distanceFromBallDropPrediPosOrder = new List<CharacterData>[] { new List<CharacterData>(), new List<CharacterData>() };
	/// <summary>
	/// Raw distances indexed by team and character index, with room for eleven characters per team.
	/// </summary>
	private float[,] distanceFromBall =new float[2 , 11];
	private float[,] distanceFromBallDropPrediPos = new float[2, 11];
	/// <summary>
	/// Ball position passed through ConvertLocalPosPer once for each team index.
	/// </summary>
	private Vector3[] ballPosPer = new Vector3[2];
	private float[] distanceFromGoalToBall = new float[2];

	public enum RestrictedAreaType{
		NONE,
		THROW_IN,
		ALLY_KEEP
	}
	public struct InRestrictedArea{
		public RestrictedAreaType type;
		public Vector3 pos;
		public float size;
		public InRestrictedArea(RestrictedAreaType _type , Vector3 _pos , float _size){
			type = _type;
			pos = _pos;
			size = _size;
		}
	}
	private InRestrictedArea[] restrictedArea = new InRestrictedArea[2];

	public void Init(){
		// Read from team 0's grid; both grids share the same dimensions.
		charaDistributionSplitPer.x = 1.0f / charaDistribution[0].charaDistribution.GetLength(0);
		charaDistributionSplitPer.y = 1.0f / charaDistribution[0].charaDistribution.GetLength(1);
		// x uses HalfCourtSize.x over 25 cells, while y uses twice HalfCourtSize.z over 41 cells.
		charaDistributionSplitSize.x = CAC.FM.GetFieldData().HalfCourtSize.x / charaDistribution[0].charaDistribution.GetLength(0);
		charaDistributionSplitSize.y = (CAC.FM.GetFieldData().HalfCourtSize.z * 2) / charaDistribution[0].charaDistribution.GetLength(1);

		// The interval starts at 0, so this first call fills all cached data at once.
		UpdateMethod();
	}
	/// <summary>
	/// Meant to be called every frame. A refresh resets the countdown to 0.1, and later frames
	/// subtract deltaTime until it reaches 0; at 60 fps that is roughly every six or seven frames.
	/// </summary>
	public void UpdateMethod(){
		if(updataInterval <= 0){
			updataInterval = UPDATA_INTERVAl;
			UpdateData();
		}else{
			updataInterval -= Time.deltaTime;
		}
		DebugUpdate();
	}
	void DebugUpdate(){

	}
	/// <summary>
	/// Forces a refresh on the next UpdateMethod call.
	/// </summary>
	public void ResetUpdateInterval(){
		updataInterval = 0;
	}

	public void UpdateData(){
		// In these modes nothing is recomputed and all cached values keep their last state.
		if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MINI_GAME) || GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.GACHA))return;
		CalcDistanceFromBall();
		for(int i = 0 ; i < ballPosPer.Length ; i++){
			ballPosPer[i] = CAC.FM.ConvertLocalPosPer(SingletonCustom<BallManager>.Instance.GetBallPos(true) , i);
		}

		// When the ball is not free, the drop-prediction arrays keep their previous values.
		if(CAC.BM.CheckBallState(BallManager.BallState.FREE)){
			CalcDistanceFromBallDropPrediPos();
		}
	}
	/// <summary>
	/// Clears each team's grid, then stamps every character onto it as a 7x7 pyramid. Each cell
	/// gets 4 minus the larger of the x and z offsets, so the centre gets 4 and the outer ring gets
	/// 1.
	/// </summary>
	void UpdateCharaDistribution(){
		if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MINI_GAME) || GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.GACHA)){
			return;
		}
		for(int team = 0 ; team < CAC.MCM.CharaList.Length ; team++){
			for(int x = 0 ; x < charaDistribution[team].charaDistribution.GetLength(0) ; x++){
				for(int y = 0 ; y < charaDistribution[team].charaDistribution.GetLength(1) ; y++){
					charaDistribution[team].charaDistribution[x,y] = 0;
				}
			}
			for(int i = 0 ; i < CAC.MCM.CharaList[team].charas.Length ; i++){
				// Converted with team index 0 for both teams, so both grids share one orientation.
				Vector3 localPos = CAC.FM.ConvertLocalPosPer(CAC.MCM.CharaList[team].charas[i].GetPos() , 0);
				// Shifts x from about -0.5..0.5 to 0..1 before dividing by the cell fraction. For
				// example, x = 0.1 gives 0.6 / 0.04 = cell 15.
				int arrayPosX = (int)((localPos.x + 0.5f) / charaDistributionSplitPer.x);
				int arrayPosY = (int)(localPos.z / charaDistributionSplitPer.y);
				for(int x = -3 ; x <= 3 ; x++){
					for(int z = -3 ; z <= 3 ; z++){
						// Cells that fall outside the grid are dropped instead of clamped.
						if(	arrayPosX + x >= 0 && arrayPosX + x < charaDistribution[team].charaDistribution.GetLength(0) &&
							arrayPosY + z >= 0 && arrayPosY + z < charaDistribution[team].charaDistribution.GetLength(1)){
							charaDistribution[team].charaDistribution[arrayPosX + x , arrayPosY + z] += (4 - (Mathf.Abs(x) > Mathf.Abs(z) ? Mathf.Abs(x) : Mathf.Abs(z)));
						}
					}
				}
			}
		}
	}
	public void DrawCharaDistribution(){

	}

	/// <summary>
	/// Builds each team's list by insertion sort. Because the comparison is strictly less-than, a
	/// tie goes after existing entries.
	/// </summary>
	void CalcDistanceFromBall(){
		if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MINI_GAME) || GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.GACHA)){
			return;
		}

		float distance = 0;
		for(int teamNo = 0 ; teamNo < CAC.MCM.CharaList.Length ; teamNo ++){
			distanceFromBallOrder[teamNo].Clear();
			for(int i = 0 ; i < CAC.MCM.CharaList[teamNo].charas.Length ; i++){
				distance = SingletonCustom<BallManager>.Instance.GetBallDistance(CAC.MCM.CharaList[teamNo].charas[i].GetPos());
				distanceFromBall[teamNo , i] = distance;
				if(distanceFromBallOrder[teamNo].Count == 0){
					distanceFromBallOrder[teamNo].Add(new CharacterData(i , distance));
				}else{
					if(distance < distanceFromBallOrder[teamNo][0].value){
						distanceFromBallOrder[teamNo].Insert(0 , new CharacterData(i , distance));
					}else{
						for(int j = 0 ; j < distanceFromBallOrder[teamNo].Count ; j++){
							if(distance < distanceFromBallOrder[teamNo][j].value){
								distanceFromBallOrder[teamNo].Insert(j , new CharacterData(i , distance));
								break;
							}else{
								// Reaching the last entry without finding a larger distance means
								// this one is the farthest, so it is appended.
								if(j == distanceFromBallOrder[teamNo].Count -1){
									distanceFromBallOrder[teamNo].Add(new CharacterData(i , distance));
									break;
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Same insertion sort as CalcDistanceFromBall, but it uses the predicted drop point and only
	/// character indices 0 to 5. Each team needs at least six characters, and slots 6 to 10 of the
	/// raw array are left untouched.
	/// </summary>
	public void CalcDistanceFromBallDropPrediPos(){
		if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MINI_GAME) || GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.GACHA)){
			return;
		}

		float distance = 0;
		for(int teamNo = 0 ; teamNo < CAC.MCM.CharaList.Length ; teamNo ++){
			distanceFromBallDropPrediPosOrder[teamNo].Clear();
			for(int i = 0 ; i < 6 ; i++){
				distance = SingletonCustom<BallManager>.Instance.GetBallDropPrediPosGroundDistance(CAC.MCM.CharaList[teamNo].charas[i].GetPos() , true);
				distanceFromBallDropPrediPos[teamNo , i] = distance;
				if(distanceFromBallDropPrediPosOrder[teamNo].Count == 0){
					distanceFromBallDropPrediPosOrder[teamNo].Add(new CharacterData(i , distance , CAC.MCM.CharaList[teamNo].charas[i].gameObject.name));
				}else{
					if(distance < distanceFromBallDropPrediPosOrder[teamNo][0].value){
						distanceFromBallDropPrediPosOrder[teamNo].Insert(0 , new CharacterData(i , distance , CAC.MCM.CharaList[teamNo].charas[i].gameObject.name));
					}else{
						for(int j = 0 ; j < distanceFromBallDropPrediPosOrder[teamNo].Count ; j++){
							if(distance < distanceFromBallDropPrediPosOrder[teamNo][j].value){
								distanceFromBallDropPrediPosOrder[teamNo].Insert(j , new CharacterData(i , distance , CAC.MCM.CharaList[teamNo].charas[i].gameObject.name));
								break;
							}else{
								if(j == distanceFromBallDropPrediPosOrder[teamNo].Count -1){
									distanceFromBallDropPrediPosOrder[teamNo].Add(new CharacterData(i , distance , CAC.MCM.CharaList[teamNo].charas[i].gameObject.name));
									break;
								}
							}
						}
					}
				}
			}
		}
	}

	public void UpdateRestrictedAreaData(){
		
	}

	//───────────────────────────
	//各種取得処理

	public InRestrictedArea GetRestrictedArea(int _teamNo){
		return restrictedArea[_teamNo];
	}
	//ボールに落下予測位置に近い順に何番目かを取得(_order:何番目か)
	public int GetDistanceFromBallDropPrediPosOrder(int _teamNo, int _order){
		// Order 0 is the nearest. The list holds at most six entries.
		return distanceFromBallDropPrediPosOrder[_teamNo][_order].no;
	}
	//ボール落下予測位置からの距離を取得
	public float GetDistanceFromBallDropPrediPos(int _teamNo, int _charaNo){
		return distanceFromBallDropPrediPos[_teamNo , _charaNo];
	}
	//ボールに近い順に何番目かを取得
	public int GetDistanceFromBallOrder(int _teamNo, int _order){
		return distanceFromBallOrder[_teamNo][_order].no;
	}
	//ボールに近い順で指定番目の距離を取得
	public float GetDistanceFromBall(int _teamNo, int _order, bool _my){
		// When _my is false, the other team's list is read: 0 maps to 1, and any other value maps
		// to 0.
		if(_my){
			return distanceFromBallOrder[_teamNo][_order].value;
		}else{
			return distanceFromBallOrder[_teamNo==0?1:0][_order].value;
		}
	}
	/// <summary>
	/// Indexed by character number, not by rank.
	/// </summary>
	public float GetDistanceFromBall(int _teamNo, int _charaNo){
		return distanceFromBall[_teamNo , _charaNo];
	}
	public Vector3 GetBallPosPer(int _teamNo){
		return ballPosPer[_teamNo];
	}

	/// <summary>
	/// Works in cell units. The x and y window is offset from the centre's cell, and the lowest
	/// summed crowding of both teams wins.
	/// </summary>
	public Vector3 GetSpacePos(Vector3 _centerPos , int _xRangeMin , int _xRangeMax , int _yRangeMin , int _yRangeMax , int _teamNo){
		Vector3 localPos = CAC.FM.ConvertLocalPosPer(_centerPos , 0);
		int arrayPosX = (int)((localPos.x + 0.5f) / charaDistributionSplitPer.x);
		int arrayPosY = (int)(localPos.z / charaDistributionSplitPer.y);
		// Slides the window back inside the grid while keeping its width. For example, cell 1 with
		// range -3..3 shifts by 2 to -1..5, which covers cells 0..6.
		if(arrayPosX + _xRangeMin < 0){
			int shift = Mathf.Abs(arrayPosX + _xRangeMin);
			_xRangeMin += shift;
			_xRangeMax += shift;
		}
		if(arrayPosX + _xRangeMax >= DISTRIBUTION_SPLIT_NUM_X){
			// The shift is negative here. For example, cell 23 with max 3 reaches 26, so the shift
			// is 24 - 26 = -2.
			int shift = DISTRIBUTION_SPLIT_NUM_X - 1 - (arrayPosX + _xRangeMax);
			_xRangeMin += shift;
			_xRangeMax += shift;
		}
		if(arrayPosY + _yRangeMin < 0){
			int shift = Mathf.Abs(arrayPosY + _yRangeMin);
			_yRangeMin += shift;
			_yRangeMax += shift;
		}
		if(arrayPosY + _yRangeMax >= DISTRIBUTION_SPLIT_NUM_Y){
			int shift = DISTRIBUTION_SPLIT_NUM_Y - 1 - (arrayPosY + _yRangeMax);
			_yRangeMin += shift;
			_yRangeMax += shift;
		}
		List<int[]> distribution = new List<int[]>();
		// Only cells whose summed weight is below 99 can be chosen.
		int distributionValue = 99;
		for(int i = _xRangeMin ; i <= _xRangeMax ; i ++){
			for(int j = _yRangeMin ; j <= _yRangeMax ; j ++){
				// Still needed when the window is wider than the grid and sliding cannot fit it.
				if(arrayPosX + i >= 0 && arrayPosX + i < DISTRIBUTION_SPLIT_NUM_X && arrayPosY + j >= 0 && arrayPosY + j < DISTRIBUTION_SPLIT_NUM_Y){
					int tempDis = charaDistribution[0].charaDistribution[arrayPosX + i, arrayPosY + j] + charaDistribution[1].charaDistribution[arrayPosX + i, arrayPosY + j];
					if(tempDis < distributionValue){
						distribution.Clear();
						distributionValue = tempDis;
						distribution.Add(new int[]{arrayPosX + i , arrayPosY + j});
					}else if(tempDis == distributionValue){
						distribution.Add(new int[]{arrayPosX + i , arrayPosY + j});
					}
				}
			}
		}
		// If no cell qualifies, frontLeft is returned unchanged.
		Vector3 pos = CAC.FM.GetFieldData().frontLeft.position;
		if(distribution.Count >= 1){
			// Ties between equally empty cells are broken at random.
			int index = Random.Range(0 , distribution.Count);
			// Moves x to the grid's left edge, half the grid width from frontLeft, then to the
			// chosen cell's centre. z is measured from frontLeft directly.
			pos.x -= charaDistributionSplitSize.x * DISTRIBUTION_SPLIT_NUM_X * 0.5f;
			pos.x += charaDistributionSplitSize.x * (distribution[index][0]+0.5f);
			pos.z += charaDistributionSplitSize.y * (distribution[index][1]+0.5f);
		}
		return pos;
	}
}
