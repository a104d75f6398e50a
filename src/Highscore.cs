/*
 * Serializable score record with a helper turning Unix seconds into local time.
 */
using System;

[Serializable]
public class Highscore {
	public string Pid;
	public string Nickname;
	public int Score;
	public DateTime UpdatedAtDt;
	public static DateTime UnixToDateTime(double unixTimeStamp){
	    System.DateTime dtDateTime = new DateTime ( 1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc );
	    // Adds the seconds to the UTC epoch, then converts to local time.
	    dtDateTime = dtDateTime.AddSeconds( unixTimeStamp ).ToLocalTime();
	    return dtDateTime;
	}
}
