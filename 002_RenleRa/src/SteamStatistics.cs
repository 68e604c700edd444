/*
 * Holds an in-memory copy of the game's Steam statistics in four kinds, each wrapping a name and a
 * value: flags fixed at 1, triggers stored as 0 or 1, integers, and floats. The constructor builds
 * one object per given name, in the given order, and indexes triggers, integers and floats by name
 * in dictionaries. The getters, setters and ContainsStatistic all go through those dictionaries,
 * while flags sit only in their array. The initialized property is a one-way latch that raises
 * StatisticsInitializedEvent the first time it is set true.
 */
using System.Text;
using System.Collections.Generic;
using Steamworks;
using System.Linq;

public class SteamStatistics
{
    /*
     * statistics
     */
    public class Flag
    {
        public string name;
        /// <summary>
        /// Readonly and always 1, so a flag has no off state and is only reported, never changed.
        /// </summary>
        public readonly int value = 1;

        public Flag(string name)
        {
            this.name = name;
        }
    }

    public class Trigger
    {
        public string name;
        public int value;

        public Trigger(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Maps the stored int to a bool: only a value of exactly 1 reads as true. Setting writes 1
        /// or 0, so ToString shows triggers as 0 or 1.
        /// </summary>
        public bool triggered
        {
            get { return value == 1; }
            set { this.value = value ? 1 : 0; }
        }
    }

    public class Integer
    {
        public string name;
        public int value;

        public Integer(string name)
        {
            this.name = name;
        }
    }

    public class Float
    {
        public string name;
        public float value;

        public Float(string name)
        {
            this.name = name;
        }
    }



    /*
     * initialized state
     */
    public delegate void StatisticsInitializedEventHandler (SteamStatistics statistics);
    public event StatisticsInitializedEventHandler StatisticsInitializedEvent;
    private bool _initialized = false;

    public bool initialized
    {
        get { return _initialized; }
        set
        {
            // Only a false-to-true change does anything. Setting false afterwards is ignored, and
            // setting true again raises no second event, so listeners run once per instance.
            if (value && !_initialized)
            {
                _initialized = true;
                if (StatisticsInitializedEvent != null)
                {
                    StatisticsInitializedEvent(this);
                }
            }
        }
    }



    /*
     * all statistics
     */
    public Flag[] flagStatistics { get; private set; }
    public Trigger[] triggerStatistics { get; private set; }
    public Integer[] integerStatistics { get; private set; }
    public Float[] floatStatistics { get; private set; }

    /*
     * helpers
     */
    Dictionary<string, Trigger> triggerMap;
    Dictionary<string, Integer> integerMap;
    Dictionary<string, Float> floatMap;

    /// <summary>
    /// Each Dictionary.Add throws on a duplicate or null name within one kind. The same name in two
    /// kinds is accepted because each kind has its own map; a lookup then finds whichever copy
    /// belongs to the map that method uses.
    /// </summary>
    public SteamStatistics(string[] flagNames, string[] triggerNames, string[] intNames, string[] floatNames)
    {
        flagStatistics = new Flag[flagNames.Length];
        
        for (int i = 0; i < flagNames.Length; i++) {
            flagStatistics[i] = new Flag(flagNames[i]);
        }

        triggerStatistics = new Trigger[triggerNames.Length];
        triggerMap = new Dictionary<string, Trigger>(triggerNames.Length);

        for (int i = 0; i < triggerNames.Length; i++) {
            triggerStatistics[i] = new Trigger(triggerNames[i]);
            triggerMap.Add(triggerStatistics[i].name, triggerStatistics[i]);
        }

        integerStatistics = new Integer[intNames.Length];
        integerMap = new Dictionary<string, Integer>(intNames.Length);
        
        for (int i = 0; i < intNames.Length; i++) 
        {
            integerStatistics[i] = new Integer(intNames[i]);
            integerMap.Add(integerStatistics[i].name, integerStatistics[i]);
        }

        floatStatistics = new Float[floatNames.Length];
        floatMap = new Dictionary<string, Float>(floatNames.Length);
        
        for (int i = 0; i < floatNames.Length; i++) 
        {
            floatStatistics[i] = new Float(floatNames[i]);
            floatMap.Add(floatStatistics[i].name, floatStatistics[i]);
        }
    }

    /// <summary>
    /// Like the other getters and setters below, this indexes the map directly, so a name not
    /// registered for this kind throws KeyNotFoundException rather than being ignored or added.
    /// </summary>
    public void SetTrigger(string name, bool triggered)
    {
        this.triggerMap[name].triggered = triggered;
    }

    public int GetInteger(string name)
    {
        return this.integerMap[name].value;
    }

    public void SetInteger(string name, int value)
    {
        this.integerMap[name].value = value;
    }

    public void IncrementInteger(string name)
    {
        this.integerMap[name].value += 1;
    }

    public float GetFloat(string name)
    {
        return this.floatMap[name].value;
    }

    public void AddToFloat(string name, float additionalValue)
    {
        this.floatMap[name].value += additionalValue;
    }

    /// <summary>
    /// Clears triggers to false and integers and floats to 0 in place, keeping the same objects and
    /// map entries. Flags stay at 1, and the initialized latch and its event are left alone.
    /// </summary>
    public void ResetAll()
    {
        for (int i = 0; i < this.triggerStatistics.Length; i++)
        {
            this.triggerStatistics[i].triggered = false;
        }

        for (int i = 0; i < this.integerStatistics.Length; i++)
        {
            this.integerStatistics[i].value = 0;
        }

        for (int i = 0; i < this.floatStatistics.Length ; i++)
        {
            this.floatStatistics[i].value = 0;
        }
    }

    /// <summary>
    /// Checks only the trigger, integer and float maps, so a flag name returns false.
    /// </summary>
    public bool ContainsStatistic(string statisticName)
    {
        return this.triggerMap.ContainsKey(statisticName) ||
            this.integerMap.ContainsKey(statisticName) ||
            this.floatMap.ContainsKey(statisticName);
    }

    /// <summary>
    /// Writes an initialized line, then one name=value line per statistic in flag, trigger,
    /// integer, float order, each ending in a newline. string.Format uses the current culture, so
    /// float decimals may print with a comma.
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder();

        builder.Append(string.Format("initialized={0}\n", initialized));

        if (flagStatistics != null)
        {
            for (int i = 0; i < flagStatistics.Length; i++)
            {
                builder.Append(string.Format("{0}={1}\n", flagStatistics[i].name, flagStatistics[i].value));
            }
        }
        if (triggerStatistics != null)
        {
            for (int i = 0; i < triggerStatistics.Length; i++)
            {
                builder.Append(string.Format("{0}={1}\n", triggerStatistics[i].name, triggerStatistics[i].value));
            }
        }
        if (integerStatistics != null)
        {
            for (int i = 0; i < integerStatistics.Length; i++)
            {
                builder.Append(string.Format("{0}={1}\n", integerStatistics[i].name, integerStatistics[i].value));
            }
        }
        if (floatStatistics != null)
        {
            for (int i = 0; i < floatStatistics.Length; i++)
            {
                builder.Append(string.Format("{0}={1}\n", floatStatistics[i].name, floatStatistics[i].value));
            }
        }

        return builder.ToString();
    }
}
