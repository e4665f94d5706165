/*
 * Declares a settings store with a string indexer for raw values. It also covers per-server
 * usernames and the server list, async saving, loading and deleting of credentials with their user
 * id, a help-screen flag, and the last session type.
 */
using System;
using System.Threading.Tasks;

using GalreRo.Model;
using GalreRo.Service;

namespace GalreRo.Dependency
{
	public interface ISettingsStore
	{
		string this[ string key ] { get; set; }

		void SaveServer( string server, string username, bool clearSession = false );

		Task<Credentials> GetCredentials();

		Task<Tuple<Credentials, Guid>> GetCredentialsWithUserId();

		Task SaveCredentials( Credentials credentials, Guid userId );

		Task DeleteAccountInfo();

		string[] GetServerList();

		string GetUsernameForServer( string server );

		bool ShouldShowHelp();

		void SetShouldShowHelp( bool show );

		SessionType GetLastSession();
	}
}
