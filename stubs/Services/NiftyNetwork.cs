// Stand-in for the game's online server (a cloud backend): no network. Each call is answered on a
// later frame from the player's own record kept on this device (PlayerPrefs keys "NIFTY_" + field
// name). The answer can be set (host: `set NiftyNetwork.answer FALSE`, and `set
// NiftyNetwork.message TEXT`) to a failure, an old version, a server message or a server stop.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class NiftyNetwork : SingletonCustom<NiftyNetwork>
{
	public enum RESULT { TRUE, FALSE, OLD_VERSION, SERVER_INFO, SERVER_STOP }

	public enum BATTLE_RESULT { WIN, LOSE, DRAW }

	public class ResultData
	{
		public RESULT result;
		public ServerData serverData;
	}

	public class ServerData
	{
		public string message;
	}

	public class UserData
	{
		public string schoolName, address, foundationDay, teamData;
		public int uniformNo, formationNo, genderNo, totalWin, totalLose, totalDraw, tactics, achieve1, achieve2, achieveLink;
	}

	public class WeeklyData
	{
		public int weeklyWin, weeklyLose;
	}

	private const string KEY = "NIFTY_";

	/// <summary>What the server answers to the next calls.</summary>
	public RESULT answer = RESULT.TRUE;
	/// <summary>The server's message (shown for SERVER_INFO and SERVER_STOP).</summary>
	public string message = "";

	public UserData myData = new UserData();
	public WeeklyData myWeeklyData = new WeeklyData();

	private bool isAccess;

	public bool GetAccessFlg() { return isAccess; }

	public void CallTime(Action<ResultData> _callBack)
	{
		StartCoroutine(Answer(_callBack, null));
	}

	public void CallLogin(Action<ResultData> _callBack)
	{
		StartCoroutine(Answer(_callBack, null));
	}

	public void CallBattleResult(BATTLE_RESULT _result, int _myScore, int _rivalScore, Action<ResultData> _callBack)
	{
		StartCoroutine(Answer(_callBack, () =>
		{
			Debug.Log("NiftyNetwork: battle result " + _result + " " + _myScore + "-" + _rivalScore);
			string field = _result == BATTLE_RESULT.WIN ? "Win" : _result == BATTLE_RESULT.LOSE ? "Lose" : "Draw";
			PlayerPrefs.SetInt(KEY + "total" + field, PlayerPrefs.GetInt(KEY + "total" + field) + 1);
			if (_result != BATTLE_RESULT.DRAW)
			{
				PlayerPrefs.SetInt(KEY + "weekly" + field, PlayerPrefs.GetInt(KEY + "weekly" + field) + 1);
			}
		}));
	}

	/// <summary>Answers on the next frame; on success the record is updated and read back first.</summary>
	private IEnumerator Answer(Action<ResultData> _callBack, Action _update)
	{
		isAccess = true;
		yield return null;
		isAccess = false;
		if (answer == RESULT.TRUE)
		{
			_update?.Invoke();
			Load(myData);
			Load(myWeeklyData);
		}
		_callBack(new ResultData { result = answer, serverData = new ServerData { message = message } });
	}

	private static void Load(object data)
	{
		foreach (FieldInfo f in data.GetType().GetFields())
		{
			f.SetValue(data, f.FieldType == typeof(int) ? PlayerPrefs.GetInt(KEY + f.Name) : (object)PlayerPrefs.GetString(KEY + f.Name, ""));
		}
	}
}
