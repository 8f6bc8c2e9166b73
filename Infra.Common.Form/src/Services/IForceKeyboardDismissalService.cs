/*
 * Declares one parameterless call that dismisses the on-screen keyboard.
 */
namespace Infra.Common.Services
{
	public interface IForceKeyboardDismissalService
	{
		void DismissKeyboard();
	}
}
