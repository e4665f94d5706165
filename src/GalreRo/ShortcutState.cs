/*
 * Enumerates shortcut states: not started, finished, downloading, unzipping, and separate general
 * and unzip errors.
 */
using GalreRo.Dependency;
using GalreRo.Model;

using Debug = System.Diagnostics.Debug;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Xamarin.Forms;

namespace GalreRo
{
	public enum ShortcutState {
		NotStarted,
		Finished,
		Downloading,
		Unzipping,
		Error,
		ErrorUnzip,
	}
}
