/*
 * Handles an Esc button click through one method.
 */
namespace MyBear.Ui
{
	public interface IEscButtonHandler
	{
		void OnEscButtonClick();		
	}
}
