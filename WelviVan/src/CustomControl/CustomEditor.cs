/*
 * Derives an Editor with an empty constructor, so it behaves exactly like Editor.
 */
using Xamarin.Forms;


namespace WelviVan.CustomControl
{
    public class CustomEditor : Editor
    {
        public CustomEditor()
        {
        }
    }
}
