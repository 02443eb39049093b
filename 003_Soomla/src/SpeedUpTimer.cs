/*
 * Fills two timer displays from one game Timer: the real time left and progress, and a preview of
 * both as they would be after a 20-minute speed-up. Both read the Timer's clock shifted forward by
 * skipMinutes, so skipped minutes count as elapsed. Init reads the Timer once and writes text and
 * bar positions, so it must be called again to refresh them.
 */
using System;
using UnityEngine;


public class SpeedUpTimer : MonoBehaviour
{

	public TimerCanvas timer;
	public TimerCanvas timerSpeedUp;
	public float speedUpTime = 15;


	public void Init(Timer _timer)
    {
		TimeSpan realTimeSpan = _timer.targetTime - DateTime.Now.AddMinutes(_timer.skipMinutes);

		int hours = 0;
		// Example: 125.3 s gives 2 minutes and ceil(5.3) = 6 seconds, shown as 02:06, while 119.5
		// s rounds up to 60 seconds, which the check below carries over to 02:00.
		int minutes = (int)(realTimeSpan.TotalSeconds / 60);
		int seconds = (int)Math.Ceiling(realTimeSpan.TotalSeconds % 60);

		if(seconds == 60)
        {
			seconds = 0;
			minutes += 1;
        }

		while (minutes >= 60)
        {
			minutes -= 60;
			hours += 1;
        }

		string auxTime = hours > 9 ? "" : "0";
		auxTime += hours.ToString("0") + ":";

		timer.timeLeft.text = (hours > 0 ? auxTime : "") + (minutes > 9 ? "" : "0") + minutes.ToString("0") + ":" + (seconds < 10 ? "0" : "") + seconds;

		// ------------ Speed Up Timer -----------

		TimeSpan fullTimeSpan = _timer.targetTime - _timer.startTime;

		if (fullTimeSpan.TotalSeconds > 0)
		{
			double progress = ((DateTime.Now.AddMinutes(_timer.skipMinutes) - _timer.startTime).TotalSeconds) / fullTimeSpan.TotalSeconds;
			// 316 / 2 is integer division, 158, so progress 0 puts the bar at -158 and progress 1
			// at 0.
			timer.maskedProgress.localPosition = new Vector3(-158 + (float)(316 / 2 * progress), 0, 0);
		}

		// 1200 seconds is 20 minutes, the same shift as the + 20 in the preview progress below.
		DateTime speedUpDateTime = System.DateTime.Now.Add(System.TimeSpan.FromSeconds(1200));
		TimeSpan finalTimeSpan = _timer.targetTime - speedUpDateTime.AddMinutes(_timer.skipMinutes);

		if(finalTimeSpan.TotalSeconds > 0)
        {
			int hours2 = 0;
			int minutes2 = (int)(finalTimeSpan.TotalSeconds / 60);
			int seconds2 = (int)Math.Ceiling(finalTimeSpan.TotalSeconds % 60);

			if (seconds2 == 60)
			{
				seconds2 = 0;
				minutes2 += 1;
			}

			while (minutes2 >= 60)
			{
				minutes2 -= 60;
				hours2 += 1;
			}

			auxTime = hours2 > 9 ? "" : "0";
			auxTime += hours2.ToString("0") + ":";

			timerSpeedUp.timeLeft.text = (hours2 > 0 ? auxTime : "") + (minutes2 > 9 ? "" : "0") + minutes2.ToString("0") + ":" + (seconds2 < 10 ? "0" : "") + seconds2;

			double progressSpeedUp = ((DateTime.Now.AddMinutes(_timer.skipMinutes + 20) - _timer.startTime).TotalSeconds) / fullTimeSpan.TotalSeconds;
			timerSpeedUp.maskedProgress.localPosition = new Vector3(-158 + (float)(316 / 2 * progressSpeedUp), 0, 0);
		}
        else
        {
			// When the speed-up would reach the target, the preview shows no time left and the bar
			// at 0, the full position.
			timerSpeedUp.timeLeft.text = "00:00";
			timerSpeedUp.maskedProgress.localPosition = new Vector3(0, 0, 0);
		}
	}

}
