/*
 * When the element is attached, copies two CustomListView settings onto the native Android list:
 * IsSelectable sets whether the list is clickable, and IsEnableVerticalScrollIndicator sets
 * whether its vertical scroll bar shows.
 */
using System;
using RenraRix;
using RenraRix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


[assembly: ExportRenderer(typeof(CustomListView), typeof(CustomListViewRenderer))]
namespace RenraRix.Droid
{
    public  class CustomListViewRenderer : ListViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (Element != null)
            {
                try
                {
                    // The values are read only here, since the class handles no property changes;
                    // a failed cast is written to the console.
                    var fastList = (CustomListView)Element;


                    if (Control != null)
                    {
                        Control.Clickable = fastList.IsSelectable;

                        Control.VerticalScrollBarEnabled = fastList.IsEnableVerticalScrollIndicator;
                    }
                }
                catch(Exception ex)
                {
                    System.Console.Write(ex.Message);
                }
            }
        }
    }
}
