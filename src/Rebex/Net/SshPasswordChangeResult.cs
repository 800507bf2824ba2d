/*
 * Outcome of an SSH password change request; Success is 0, the value of an unset field.
 */
namespace Rebex.Net
{
	internal enum SshPasswordChangeResult
	{
		Success,
		ChangedButNotAuthenticated,
		Failure
	}
}
