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

		string hoursText = hours > 9 ? "" : "0";
		hoursText += hours.ToString("0") + ":";

		timer.timeLeft.text = (hours > 0 ? hoursText : "") + (minutes > 9 ? "" : "0") + minutes.ToString("0") + ":" + (seconds < 10 ? "0" : "") + seconds;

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
			int speedUpHours = 0;
			int speedUpMinutes = (int)(finalTimeSpan.TotalSeconds / 60);
			int speedUpSeconds = (int)Math.Ceiling(finalTimeSpan.TotalSeconds % 60);

			if (speedUpSeconds == 60)
			{
				speedUpSeconds = 0;
				speedUpMinutes += 1;
			}

			while (speedUpMinutes >= 60)
			{
				speedUpMinutes -= 60;
				speedUpHours += 1;
			}

			hoursText = speedUpHours > 9 ? "" : "0";
			hoursText += speedUpHours.ToString("0") + ":";

			timerSpeedUp.timeLeft.text = (speedUpHours > 0 ? hoursText : "") + (speedUpMinutes > 9 ? "" : "0") + speedUpMinutes.ToString("0") + ":" + (speedUpSeconds < 10 ? "0" : "") + speedUpSeconds;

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
