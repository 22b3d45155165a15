/*
 * Holds one setting change for a warning: its name, index, UI type, current value and new value.
 * The empty constructor leaves every property at its default, for filling in later.
 */
using System;

namespace CynoBex
{
	public class WarningParams
	{
		public WarningParams()
		{
		}

		public WarningParams(string inputName, int inputIndex, Type inputType, string inputCurrentSetting, string inputNewSetting)
		{
			Name = inputName;
			Index = inputIndex;
			UIType = inputType;
			CurrentSetting = inputCurrentSetting;
			NewSetting = inputNewSetting;
		}

		public string Name { get; set; }
		public int Index{ get; set; }
		public Type UIType { get; set; }
		public string CurrentSetting { get; set; }
		public string NewSetting { get; set; }
	}
}
