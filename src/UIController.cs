/*
 * Base controller that forwards visibility to an attached UIElement view and offers empty virtual
 * appear/disappear hooks; without a view, show reads false and writes are ignored.
 */
using UnityEngine;

public class UIController : MonoBehaviour {
    public UIElement view;
    public UIController rootControler;

    public static T Find<T>() where T:UIController{
        return FindObjectOfType(typeof(T)) as T;
    }

    public virtual void ViewWillAppear () {

    }

    public virtual void ViewDidAppear () {

    }

    public virtual void ViewWillDisappear () {

    }

    public virtual void ViewDidDisappear () {

    }

    public bool show {
        get {
            return view != null ? view.show : false;
        }
        set {
            if (view != null) {
                view.show = value;
            }
        }
    }
}
