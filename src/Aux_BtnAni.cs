/*
 * Plays tween-driven in, out, default and click animations for one UI object, and lets groups of
 * these objects that share a tag string be driven together. Awake moves every tween onto this
 * GameObject and adds the instance to a static tag-to-set table; OnDestroy takes it out again.
 * Start waits through delayCall, resets all tweens and the transform, and plays the in animation
 * when _autoStart is set. The in and click sequences count their tweens' end events and replay the
 * default tweens once every tween in the sequence has ended. The static grpIn, grpOut and grpClick
 * methods pass one call to each registered instance with the given tag.
 */
using System;
using System.Collections.Generic;
using CommonCode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Aux_BtnAni : MonoBehaviour
{
    /// <summary>
    /// Tween sequences: _in plays on entry, _out on exit and _click on a press, and _default is
    /// replayed after _in or _click finishes. Every array must be assigned, even if empty, because
    /// their Length is read without a null check.
    /// </summary>
    [SerializeField] private Tween[] _in;
    [SerializeField] private Tween[] _out;
    [SerializeField] private Tween[] _default;
    [SerializeField] private Tween[] _click;

    /// <summary>
    /// Group key for the static table; an empty string registers under "base".
    /// </summary>
    [SerializeField] private string _tag = string.Empty;
    [SerializeField] private bool _autoStart = true;
    [SerializeField] private bool isButton = true;
    [SerializeField] private bool isAppear = true;
    /// <summary>
    /// Scale written back in Start in place of the scale the object had; isAppear then overrides it
    /// with zero before the in animation.
    /// </summary>
    [SerializeField] private Vector3 defaultScale = new Vector3(1, 1, 1);

    private void Awake()
    {
        // Each tween found on another GameObject is replaced by a copy on this one, so the arrays,
        // and the _allTween cache built later, refer to components of this object.
        initTween(_default);
        initTween(_click);
        initTween(_out);
        initTween(_in);
        // Clicks reach ui_onClick through the onGui() click event.
        base.gameObject.onGui().click += ui_onClick;
        reg(this);
    }

    void OnDestroy()
    {
        remove(this);
    }

    private void Start()
    {
        // Position and rotation are read now and written back inside the delayed call, after
        // disableAll has replayed and disabled the tweens, so anything changed in between is
        // undone.
        var trans = this.transform;
        var oriPos = trans.localPosition;
        var oriRot = trans.localRotation;
        var oriScale = defaultScale;
        Common_Expand.delayCall(this, () =>
        {
            disableAll(true);
            trans.localPosition = oriPos;
            trans.localRotation = oriRot;
            trans.localScale = oriScale;
            if (isAppear)
                trans.localScale = Vector3.zero;
            if (_autoStart)
            {
                ui_in();
            }
        });
    }

    /// <summary>
    /// For an entry on another object, AddComponent creates a component of the same runtime type,
    /// copyTo fills it, and the array slot is overwritten; entries already on this object are left
    /// as they are.
    /// </summary>
    private void initTween(Tween[] tweenList)
    {
        for (var i = 0; i < tweenList.Length; i++)
        {
            if (tweenList[i].gameObject != this.gameObject)
            {
                var copyOne = this.gameObject.AddComponent(tweenList[i].GetType()) as Tween;
                tweenList[i].copyTo(copyOne);
                tweenList[i] = copyOne;
            }
        }
    }

    /// <summary>
    /// Built once, on first use, from the four arrays in the order in, out, default, click; by then
    /// initTween has swapped in the local copies.
    /// </summary>
    List<Tween> _allTween;

    /// <summary>
    /// Stops every enabled tween; with reset true each one is replayed first, with false it is only
    /// disabled where it stands. Tweens that are already disabled are skipped.
    /// </summary>
    private void disableAll(bool reset = true)
    {
        if (_allTween == null)
        {
            _allTween = new List<Tween>(_in.Length + _out.Length + _default.Length + _click.Length);
            if (_in.Length > 0)
                _allTween.AddRange(_in);
            if (_out.Length > 0)
                _allTween.AddRange(_out);
            if (_default.Length > 0)
                _allTween.AddRange(_default);
            if (_click.Length > 0)
                _allTween.AddRange(_click);
        }
        foreach (var tween in _allTween)
        {
            if (tween.enabled)
            {
                if (reset)
                    tween.replay();
                tween.enabled = false;
            }
        }
    }

    /// <summary>
    /// True from the start of an in or out sequence until its last tween ends; an empty _in or _out
    /// never sets it.
    /// </summary>
    private bool _inTween = false;

    public bool rInTween => _inTween;

    /// <summary>
    /// Counts _onEnd events in a closure: with three _in tweens, the third end replays the default
    /// tweens, runs endCall and clears _inTween. With no _in tweens the default tweens replay and
    /// endCall runs at once.
    /// </summary>
    public void ui_in(Action endCall = null)
    {
        if (_in.Length > 0)
        {
            _inTween = true;
            var endCount = 0;
            UnityEngine.Events.UnityAction action = () =>
            {
                endCount++;
                if (endCount == _in.Length)
                {
                    foreach (var one in _default)
                        one.replay();
                    if (endCall != null)
                        endCall();
                    _inTween = false;
                }
            };
            Common_Expand.logConsole("Hello");
            foreach (var one in _in)
            {
                one._onEnd.RemoveListener(action);
                one._onEnd.AddListener(action);
                one.replay();
            }
        }
        else
        {
            {
                foreach (var one in _default)
                    one.replay();
                if (endCall != null)
                    endCall();
            }
        }
    }

    /// <summary>
    /// Halts running tweens without resetting them, then plays _out. endCall runs after the last
    /// _out tween ends, or at once when _out is empty; the default tweens are not replayed.
    /// </summary>
    public void ui_out(Action endCall = null)
    {
        disableAll(false);
        if (_out.Length > 0)
        {
            _inTween = true;
            int endCount = 0;
            UnityEngine.Events.UnityAction action = () =>
            {
                endCount++;
                if (endCount == _out.Length)
                {
                    if (endCall != null)
                        endCall();
                    _inTween = false;
                }
            };
            foreach (var one in _out)
            {
                one._onEnd.RemoveListener(action);
                one._onEnd.AddListener(action);
                one.replay();
            }
        }
        else
        {
            if (endCall != null)
                endCall();
        }
    }

    /// <summary>
    /// sender and e are not read, so grpClick can pass null. Plays only when there are click
    /// tweens, isButton is set and the Button on this object is interactable; the default tweens
    /// replay after every click tween has ended.
    /// </summary>
    public void ui_onClick(GameObject sender, PointerEventData e)
    {
        if (_click.Length > 0 && isButton &&
            this.GetComponent<Button>().IsInteractable())
        {
            disableAll(false);
            int endCount = 0;
            UnityEngine.Events.UnityAction action = () =>
            {
                endCount++;
                if (endCount == _click.Length)
                {
                    foreach (var one in _default)
                        one.replay();
                }
            };
            foreach (var one in _click)
            {
                one._onEnd.AddListener(action);
                one.replay();
            }
        }
    }

    /// <summary>
    /// Shared by all instances: maps a tag to the set of live instances. Sets emptied by OnDestroy
    /// stay in the table.
    /// </summary>
    private static Dictionary<string, HashSet<Aux_BtnAni>> _glbList = new Dictionary<string, HashSet<Aux_BtnAni>>(32);

    /// <summary>
    /// Creates the set the first time a tag is seen; the HashSet ignores a second add of the same
    /// instance.
    /// </summary>
    private static void reg(Aux_BtnAni btnAni)
    {
        var tag = btnAni._tag.Length > 0 ? btnAni._tag : "base";
        HashSet<Aux_BtnAni> grp;
        _glbList.TryGetValue(tag, out grp);
        if (grp == null)
        {
            grp = new HashSet<Aux_BtnAni>();
            _glbList[tag] = grp;
        }

        grp.Add(btnAni);
    }

    private static void remove(Aux_BtnAni btnAni)
    {
        var tag = btnAni._tag.Length > 0 ? btnAni._tag : "base";
        HashSet<Aux_BtnAni> grp;
        _glbList.TryGetValue(tag, out grp);
        if (grp == null)
            return;
        grp.Remove(btnAni);
    }

    /// <summary>
    /// An unknown tag returns without calling endCall. Otherwise endCall runs when the shared
    /// counter reaches the group size, for example after the fourth ui_in completion in a group of
    /// four; members with no _in tweens count at once. An empty set never reaches endCall.
    /// </summary>
    public static void grpIn(string tag = "base", Action endCall = null)
    {
        HashSet<Aux_BtnAni> grp;
        _glbList.TryGetValue(tag, out grp);
        if (grp == null)
            return;
        var endCount = 0;
        Action end = () =>
        {
            endCount++;
            if (endCount == grp.Count && endCall != null)
                endCall();
        };
        foreach (var one in grp)
            one.ui_in(end);
    }

    /// <summary>
    /// Same counting as grpIn, over ui_out, with log lines at the start and when the last member
    /// finishes.
    /// </summary>
    public static void grpOut(string tag = "base", Action endCall = null)
    {
        HashSet<Aux_BtnAni> grp;
        Common_Expand.logConsole(tag + " out");
        _glbList.TryGetValue(tag, out grp);
        if (grp == null)
            return;
        var endCount = 0;
        Action end = () =>
        {
            endCount++;
            if (endCount == grp.Count)
            {
                Common_Expand.logConsole(tag + " out end");
                if (endCall != null)
                    endCall();
            }
        };
        foreach (var one in grp)
            one.ui_out(end);
    }

    /// <summary>
    /// Sends a click to each member; each member still applies its own click conditions.
    /// </summary>
    public static void grpClick(string tag = "base")
    {
        HashSet<Aux_BtnAni> grp;
        _glbList.TryGetValue(tag, out grp);
        if (grp == null)
            return;
        foreach (var one in grp)
            one.ui_onClick(null, null);
    }
}
