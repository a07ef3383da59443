/*
 * Starts MainActivity once the device finishes booting. The receiver filters for the
 * boot-completed broadcast and checks the action again. It then launches the activity in a new
 * task, which starting from a receiver's context requires.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.App;

namespace WelviVan.Droid
{
    [BroadcastReceiver(DirectBootAware = true, Enabled = true, Exported = true)]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    [Service(Exported = false)]
    public class ReceiveBoot : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action.Equals(Intent.ActionBootCompleted))
            {
                Intent myIntent = new Intent(context, typeof(MainActivity));
                myIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                context.StartActivity(myIntent);
            }
        }
    }
}
