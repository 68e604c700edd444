// Stands in for the Google Analytics plugin's EventHitBuilder: an event hit's fields, set fluently
// and read back (custom metrics are taken and dropped).
using System.Collections.Generic;

public class EventHitBuilder
{
	private string eventCategory = "";
	private string eventAction = "";
	private string eventLabel = "";
	private readonly Dictionary<int, string> customDimensions = new Dictionary<int, string>();

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		this.eventCategory = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		this.eventAction = eventAction;
		return this;
	}

	public EventHitBuilder SetEventLabel(string eventLabel)
	{
		this.eventLabel = eventLabel;
		return this;
	}

	public EventHitBuilder SetCustomDimension(int dimensionNumber, string value)
	{
		customDimensions[dimensionNumber] = value;
		return this;
	}

	public EventHitBuilder SetCustomMetric(int metricNumber, string value)
	{
		// Both arguments are ignored, unlike the Google Analytics plugin, which keeps the metric
		// with the hit it sends.
		return this;
	}

	public string GetEventCategory()
	{
		return eventCategory;
	}

	public string GetEventAction()
	{
		return eventAction;
	}

	public string GetEventLabel()
	{
		return eventLabel;
	}

	public Dictionary<int, string> GetCustomDimensions()
	{
		return customDimensions;
	}
}
