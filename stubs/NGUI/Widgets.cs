// Stand-ins for the NGUI widgets src/ uses: labels, buttons, toggles, popup lists and the centring list.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour {
    public string text = string.Empty;
}

public class UIButton : MonoBehaviour {
}

/// <summary>A widget holding a value: a changed value makes it current, calls what the scene wired to
/// onChange, then clears current.</summary>
public abstract class UIValueWidget<TWidget, TValue> : MonoBehaviour where TWidget : UIValueWidget<TWidget, TValue> {
    public static TWidget current;
    public Action onChange;
    TValue stored;

    public TValue value {
        get => stored;
        set {
            if (EqualityComparer<TValue>.Default.Equals(stored, value)) return;
            stored = value;
            current = (TWidget)this;
            onChange?.Invoke();
            current = null;
        }
    }
}

public class UIToggle : UIValueWidget<UIToggle, bool> {
}

public class UIPopupList : UIValueWidget<UIPopupList, string> {
}

public class UICenterOnChild : MonoBehaviour {
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    /// <summary>Centres the list on the target and tells onCenter.</summary>
    public void CenterOn(Transform target) {
        onCenter?.Invoke(target.gameObject);
    }
}
