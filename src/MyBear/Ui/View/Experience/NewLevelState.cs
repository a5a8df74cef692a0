/*
 * Internal new-level states None, NewLevel and Received, valued 0 to 2.
 */
namespace MyBear.UI.View.Experience
{
	enum NewLevelState
	{
		None,
		NewLevel,
		Received
	}
}
