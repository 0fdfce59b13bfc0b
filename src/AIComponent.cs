/*
 * Runs one node of a condition-gated AI behaviour: Execute checks the conditions, initializes on
 * the first passing tick, calls the subclass Run, then ticks any parallel actions alongside it.
 * The inProgress flag carries state between ticks, so Initialize runs once per run and End runs
 * when Run stops returning INPROGRESS or when conditions fail mid-run. Parallel actions share the
 * owner's controller and are reparented to it when added and again on each Initialize. Subclasses
 * override Run, and optionally Initialize and End.
 */
using UnityEngine;
using System.Collections;

public class AIComponent {
    public AIController controller;
    public ArrayList conditions = new ArrayList();
    public ArrayList priorities = new ArrayList();
    public ArrayList parallelActions = new ArrayList();
    public AIComponent parent;
    public bool inProgress;
    public AudioClip sfx;
    public AIComponent() { }
    public AIComponent(AIController controller,AIComponent parent) {
        this.controller = controller;
        this.parent = parent;
    }
    /// <summary>
    /// The base version ignores the component and returns this; only overrides can store children.
    /// </summary>
    public virtual AIComponent Add(AIComponent component) {
        return this;
    }
    public void AddCondition(Condition c) {
        c.controller = controller;
        conditions.Add(c);
    }
    public AIComponent AddParallelAction(AIComponent component) {
        parallelActions.Add(component);
        component.parent = this;
        component.controller = controller;
        return this;
    }
    public AIComponent AddSoundEffect(AudioClip snd) {
        sfx = snd;
        return this;
    }
    /// <summary>
    /// Every condition is checked, even after one fails, and any failure resets all of them; an
    /// empty list passes.
    /// </summary>
    public bool CheckConditions() {
        bool passed = true;
        if(conditions.Count == 0) {
            passed = true;
        }
        foreach(Condition c in conditions) {
            if(!c.Check()) {
                passed = false;
            }
        }
        if(!passed) {
            foreach(Condition c in conditions) {
                c.Reset();
            }
        }
        return passed;
    }
    public int CalculatePriority() { return 0; }
    protected virtual AIResult Initialize() {
        if(parallelActions.Count > 0) {
            foreach(AIComponent c in parallelActions) {
                c.Initialize();
                // Marked as running so its own Execute this tick does not initialize it again.
                c.inProgress = true;
                c.parent = this;
                c.controller = controller;
            }
        }
        if(sfx != null && controller.aSource != null) {
            controller.aSource.PlayOneShot(sfx);
        }
        return AIResult.SUCCESS;
    }
    protected virtual AIResult End() {
        return AIResult.SUCCESS;
    }
    /// <summary>
    /// Order matters: parallel actions tick after this node's Run but before End, so they still run
    /// on the tick this node finishes.
    /// </summary>
    public virtual AIResult Execute() {

        if(CheckConditions()) {
            if(!inProgress)
                Initialize();
            AIResult r = Run();
            if(parallelActions.Count > 0) {
                foreach(AIComponent ai in parallelActions) {
                    ai.Execute();
                }
            }
            if(r == AIResult.INPROGRESS) {
                inProgress = true;
            }
            else {
                inProgress = false;
                End();
            }
            return r;
        }
        else {
            // Failing conditions end a run in progress, so a later run starts with Initialize.
            if(inProgress) {
                inProgress = false;
                End();
            }
            return AIResult.FAILURE;
        }

    }
    protected virtual AIResult Run() {
        Debug.Log("parent ai run function oops");
        return AIResult.SUCCESS;
    }
}
