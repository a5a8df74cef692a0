/*
 * Internal delegate with no parameters and no return value.
 */
namespace DRARITEC.IAP
{
	internal delegate void QueuedPaymentsCallback();
}
