using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Composite node. SEQUENCE and ITERATOR tick one child per frame in order (a failure ends the
/// sequence, the iterator skips it); SELECTOR runs the first child that does not fail and resumes it;
/// PARALELL ticks every child each frame, and a finished child starts again on its next tick.
/// </summary>
public class Routine : AIComponent {
    public RoutineType type;
    public bool loop;
    public List<AIComponent> children = new List<AIComponent>();
    int current;
    int running = -1;

    public Routine(RoutineType type) {
        this.type = type;
    }
    public override AIComponent Add(AIComponent component) {
        children.Add(component);
        component.parent = this;
        SetController(component, controller);
        return this;
    }
    public AIComponent Add(AIComponent component, Condition c) {
        Add(component);
        component.AddCondition(c);
        return this;
    }
    public AIComponent Add(AIComponent component, Condition c1, Condition c2) {
        Add(component, c1);
        component.AddCondition(c2);
        return this;
    }
    // Nodes may be filled before they are attached, so the controller is pushed into the whole subtree.
    static void SetController(AIComponent node, AIController c) {
        node.controller = c;
        foreach(Condition k in node.conditions) {
            k.controller = c;
        }
        foreach(AIComponent p in node.parallelActions) {
            SetController(p, c);
        }
        if(node is Routine r) {
            foreach(AIComponent ch in r.children) {
                SetController(ch, c);
            }
        }
    }
    // A child left mid-run by the routine keeps its run; this makes its next visit start fresh.
    static void Halt(AIComponent c) {
        if(!c.inProgress) {
            return;
        }
        c.inProgress = false;
        if(c is Action a) {
            a.Timer.setToMax();
        }
        foreach(Condition k in c.conditions) {
            k.Reset();
        }
        foreach(AIComponent p in c.parallelActions) {
            Halt(p);
        }
    }
    protected override AIResult Initialize() {
        current = 0;
        running = -1;
        foreach(AIComponent ch in children) {
            Halt(ch);
        }
        return base.Initialize();
    }
    protected override AIResult Run() {
        AIResult r;
        if(type == RoutineType.PARALELL) {
            foreach(AIComponent ch in children) {
                ch.Execute();
            }
            return AIResult.INPROGRESS;
        }
        if(type == RoutineType.SELECTOR) {
            int skip = running;
            if(running >= 0) {
                r = children[running].Execute();
                if(r == AIResult.INPROGRESS) {
                    return r;
                }
                Halt(children[running]);
                running = -1;
                if(r == AIResult.SUCCESS) {
                    return Done();
                }
            }
            for(int i = 0; i < children.Count; i++) {
                if(i == skip) {
                    continue;
                }
                r = children[i].Execute();
                if(r == AIResult.INPROGRESS) {
                    running = i;
                    return r;
                }
                if(r == AIResult.SUCCESS) {
                    return Done();
                }
            }
            return AIResult.FAILURE;
        }
        if(current >= children.Count) {
            return Done();
        }
        AIComponent child = children[current];
        r = child.Execute();
        if(r == AIResult.INPROGRESS) {
            return r;
        }
        if(r == AIResult.FAILURE) {
            Halt(child);
            if(type == RoutineType.SEQUENCE) {
                current = 0;
                return r;
            }
        }
        current++;
        return current < children.Count ? AIResult.INPROGRESS : Done();
    }
    AIResult Done() {
        current = 0;
        return loop ? AIResult.INPROGRESS : AIResult.SUCCESS;
    }
}
