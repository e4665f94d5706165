/*
 * Pairs a shortcut's settings with its ShortcutState; InProgress covers Downloading and Unzipping,
 * and Error only the Error state.
 */
using GalreRo;
using Model = GalreRo.Model;

namespace Quaratia.Share.App.Droid.Utilities
{
	public class LocalPrototype
	{
		public Model.LocalShortcutSettings Settings { get; set; }
		public ShortcutState State { get; set; }

		public bool InProgress(){
			return (State == ShortcutState.Downloading ||
			        State == ShortcutState.Unzipping);
		}

		public bool Error(){
			return (State == ShortcutState.Error);
		}

	}
}
