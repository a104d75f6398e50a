/*
 * Watches one car's ground speed and reports it to a web endpoint when its average gets too high.
 * Every half second the step coroutine measures planar distance since the last sample and turns it
 * into a speed. It stores that speed in a ten-slot ring buffer and tracks the highest ten-sample
 * average seen. Every twentieth sample (about ten seconds) a new record above maxSpeed triggers
 * sendReport. sendReport also serves other report types, posting a form and letting only one
 * request run at a time.
 */
using UnityEngine;
using System;
using System.Collections;

public class HackOff : Photon.MonoBehaviour {
	public bool reported;
	private	Vector3	prevAvgSpeedPos = Vector3.zero;
	
	private int	avgSpeed;
	public 	int	topAvgSpeed;
	public float maxSpeed = 260;
	
	private	float	cAvgSpeedTime;
	/// <summary>
	/// Ring buffer of per-sample speeds; slots not yet written stay 0 and still count in the
	/// average.
	/// </summary>
	private	int []	prevAvgSpeedSamples = new int [10];
	/// <summary>
	/// One-based write position into prevAvgSpeedSamples, cycling 1..10.
	/// </summary>
	private	int 	cPrevAvgSpeedSamples;
	
	private int prevDistTraveled = 0;	
	
	private long timeOfLastSample;
	
	private mgCar car;
	private Game g;
	private int cAvgSpeedTimeSample = 0;
	
	/// <summary>
	/// Last speed already reported, so the same record is never sent twice.
	/// </summary>
	private float reportedTopAvgSpeed = 0f;
	
	/// <summary>
	/// Set while a request is in flight; further sendReport calls are dropped until it finishes.
	/// </summary>
	private bool isSendingReport = false;
	
	void Start () {
		g = FindObjectOfType(typeof(Game)) as Game;
		car = gameObject.GetComponent<mgCar>();
		timeOfLastSample = System.DateTime.Now.Ticks/TimeSpan.TicksPerMillisecond;
		StartCoroutine (step());
	}
	
	void Update () {}
	
	IEnumerator step () {
		yield return new WaitForSeconds(0.5f);
		while (true) {
			long nowMillis = System.DateTime.Now.Ticks/TimeSpan.TicksPerMillisecond; 
			// Elapsed wall-clock seconds, rounded to whole milliseconds.
			float timeElapsed = Mathf.RoundToInt(nowMillis - timeOfLastSample)*0.001f;
			
			Vector3 curPos = car.tf.position;
			curPos.y = 0f; // make sure we are only measuring planar distance, no hacking via flying
			// On the first pass prevAvgSpeedPos is the origin, so this is distance from the world
			// origin.
			int distTraveled = Mathf.FloorToInt(Vector3.Distance(curPos, prevAvgSpeedPos));
			// Distance that jumps more than 400 units above the last sample counts as a teleport
			// and is replaced by the previous distance.
			if(distTraveled-prevDistTraveled>400) distTraveled = prevDistTraveled;
			if(++cPrevAvgSpeedSamples>10) cPrevAvgSpeedSamples = 1;
			// Speed in units per second, e.g. 70 units over 0.5 s gives 140.
			prevAvgSpeedSamples[cPrevAvgSpeedSamples-1] = Mathf.FloorToInt((float)distTraveled/timeElapsed);
			timeOfLastSample = nowMillis;
			
			avgSpeed = 0;
			for(int c = 0; c<10; c++) avgSpeed+= prevAvgSpeedSamples[c];
			// Mean over all ten slots, e.g. samples summing to 1400 give 140.
			avgSpeed = Mathf.FloorToInt((float)avgSpeed*0.1f);
	
			if(topAvgSpeed<avgSpeed) topAvgSpeed = avgSpeed;
	
			cAvgSpeedTimeSample++;
			
			// Reports only on every 20th sample, only above maxSpeed, and only if the record beat
			// the last reported one.
			if(cAvgSpeedTimeSample%20==0 && topAvgSpeed>maxSpeed && reportedTopAvgSpeed<topAvgSpeed)
			{
				if(Application.isEditor) print("REPORTING:"+car.player.nickname+" speeding:"+topAvgSpeed);
				sendReport("Speeding");
				reported = true;
				car.player.reported = true;
				reportedTopAvgSpeed = (float)topAvgSpeed;
			}
			
			prevAvgSpeedPos = curPos;
			prevDistTraveled = distTraveled;
	
			cAvgSpeedTime = 0;
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	public void sendReport (string type) {
		if(isSendingReport) return;
		
		isSendingReport = true;
		StartCoroutine(sendingReport(type));
	}
	
	IEnumerator sendingReport (string type) {
		WWWForm form = new WWWForm();
		
		form.AddField("type", type);
		// Uses the IP-based login when one is set, otherwise the form login.
		if(phpLogin.loggedWithIP.Length>0) form.AddField("login", phpLogin.loggedWithIP);
		else 							   form.AddField("login", phpLogin.formLogin);
		form.AddField("nickname", g.player.nickname);
		form.AddField("level", g.player.curLevel);
		
		form.AddField("reportSpeed", 			GetComponent<HackOff>().topAvgSpeed);
		form.AddField("reportLogin", 			(string)photonView.owner.customProperties["login"]);
		form.AddField("reportLevel", 			car.player.curLevel);
		form.AddField("reportXP", 				car.player.curXP);
		form.AddField("game", 					Game.title);
		form.AddField("room", 					PhotonNetwork.room.name);
		form.AddField("reportUpgrades", 		(string)(photonView.owner.customProperties["upgrades"]));
		form.AddField("reportNickname", 		car.player.nickname);
		
		if(type == "cheating")
		{
			string messagesTxt = string.Empty;
			
			// Walks the chat list from last to first, so the newest message comes first in the
			// text.
			for (int c=mgChat.messages.Count-1; c>=0; --c) {
				messagesTxt += mgChat.messages[c];
			}
			
			form.AddField("chat", messagesTxt);
		}
		
		WWW www = new WWW(phpLogin.URL_reportPlayer, form);
		while(!www.isDone && www.error==null) yield return new WaitForSeconds(1f);
		
		isSendingReport = false;
		
		if(www.error!=null) 
			print("www.error="+www.error);
			
		// Any outcome other than the exact reply "success" counts as failure; only "cheating"
		// reports tell the user.
		if(www.error!=null || !string.Equals(www.text,"success"))
		{
			if(type == "cheating") g.inform("** OOPS: Report Failed! **");
		}
		else
		{
			if(type == "cheating") g.inform("Thank You!");
		}
		
		yield return true;
	}
}
