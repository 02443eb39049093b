/*
 * Shows a countdown to targetTime as TextMeshPro text with a progress bar, and passes touches on
 * through OnTouched. Its clock is DateTime.Now shifted forward by skipMinutes, so Skip brings
 * completion closer without changing targetTime. SetTime starts a countdown, Update redraws it
 * every frame, and IsDone reports completion once.
 */
using UnityEngine;
using TMPro;
using System;
using System.Text;

public class Timer : MonoBehaviour, ITouchable
{
	public TextMeshPro timerText;
	public GameObject box;

	public DateTime targetTime;
	public bool started;
	public bool showing;

	public BoxCollider2D timerCollider;
	public Transform progressBar;

	public DateTime startTime;
	public int skipMinutes;

	StringBuilder stringBuilder;
	[SerializeField] private bool isVisualsEnabled = true;

	public Action OnTouched { get; set; }
	
	void Awake()
    {
		// Moves the timer up to its grandparent, keeping its world position, so it no longer
		// follows its parent's transform.
		transform.SetParent(transform.parent.parent, true);
		stringBuilder = new StringBuilder();
	}

	private void Start()
	{
		transform.localScale = Vector3.one * 1f;
		transform.localScale *= 1.10f;
		this.timerText.transform.localScale *= 0.9f;

		// The collider is created here, so Update, which runs only after Start, can rely on it.
		this.timerCollider = gameObject.AddComponent<BoxCollider2D>();
		this.timerCollider.isTrigger = true;
		this.timerCollider.size = new Vector2(1.25f, 0.8f);
	}

	private void Update()
	{
		// Touches register only while the timer is showing.
		timerCollider.enabled = showing;

		UpdateText();
    }

    private void UpdateText()
    {
		stringBuilder.Clear();

		DateTime now = DateTime.Now.AddMinutes(skipMinutes);
		TimeSpan realSpan = targetTime - now;

		int hours = 0;
		// Example: 3725.4 s gives 62 minutes and ceil(5.4) = 6 seconds, which the loop below turns
		// into 01:02:06.
		int minutes = (int) (realSpan.TotalSeconds / 60);
		int seconds = (int)Math.Ceiling(realSpan.TotalSeconds % 60);

		if (seconds == 60)
		{
			seconds = 0;
			minutes += 1;
		}

		while (minutes >= 60)
		{
			minutes -= 60;
			hours += 1;
		}

		// The monospace tag keeps each digit the same width, so the text does not shift as the
		// digits change.
		stringBuilder.Append("<mspace=0.6em>");

		if (hours > 0)
		{
			if (hours < 10)
				stringBuilder.Append(0);
			stringBuilder.Append(hours).Append(":");
		}

		if (minutes < 10)
			stringBuilder.Append(0);
		stringBuilder.Append(minutes).Append(":");

		if (seconds < 10)
			stringBuilder.Append(0);
		stringBuilder.Append(seconds);

		timerText.text = stringBuilder.ToString();

		if (showing && isVisualsEnabled)
		{
			if ((targetTime  - startTime).TotalSeconds > 0)
			{
				double progress = (now - startTime).TotalSeconds / (targetTime - startTime).TotalSeconds;
				progressBar.localScale = new Vector3((float)progress, 1, 1);
			}
		}
    }

    public void Skip()
    {
		// Rounding and adding one minute puts the shifted clock past targetTime. For example, 14.4
		// minutes left gives 15, so IsDone is true on its next check.
		skipMinutes = Mathf.RoundToInt(Mathf.Max(0, (float)(targetTime - DateTime.Now).TotalMinutes)) + 1;
    }

	public void SetSkipMinutes(int _skipMinutes)
    {
		skipMinutes = _skipMinutes;
    }

	public void SetTime(DateTime _targetTime, DateTime _startTime)
	{
		targetTime = _targetTime;

		started = true;
		showing = true;
		startTime = _startTime;

		UpdateText();
	}

	public bool IsDone()
	{
		// Clearing started makes this return true only once for each SetTime.
		if (DateTime.Now.AddMinutes(skipMinutes) >= targetTime && started)
		{
			started = false;
			return true;
		}
		return false;
	}

    public void Show()
	{
		showing = true;

		this.timerText.GetComponent<MeshRenderer>().enabled = true;
		if(isVisualsEnabled)
			this.progressBar.parent.gameObject.SetActive(true);
		box.SetActive(true);
	}

	/// <summary>
	/// Leaves showing and the box as they are, so the collider stays enabled and touches still
	/// register.
	/// </summary>
	public void HideVisualsOnly()
	{
		this.timerText.GetComponent<MeshRenderer>().enabled = false;
		if (isVisualsEnabled)
			this.progressBar.parent.gameObject.SetActive(false);
	}

	public void Hide()
	{
		showing = false;

		HideVisualsOnly();
		box.SetActive(false);
	}

    public void OnTouch(TouchInfo _touch)
    {
		OnTouched?.Invoke();
	}

}
