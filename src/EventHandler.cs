using System;
using System.Collections.Generic;

/*
 * Usage: 
 * - Create: var actions = new EventHandler();
 * - Add: actions.Add(gc => {
 *      if (gc.Player.Experience == 99) {
 *          // do stuff
 *          return true;
 *      }
 *      // exit condition
 *      return false;
 *  });
 *  - Update: actions.Update(gc);
 *  (Update in valid loop)
 *  
 *  The system removes an action if it returns true, otherwise it'll call the delegate every update
 */
public class EventHandler
{
    private readonly List<Delegate> _delegates = new List<Delegate>();

    public delegate bool Delegate(GameController gc);

    public void Add(Delegate ad)
    {
        _delegates.Add(ad);
    }

    /// <summary>
    /// Delegates returning true are removed; the index is not advanced then, so none is skipped.
    /// </summary>
    public void Update(GameController gc)
    {
        var i = 0;
        while (i < _delegates.Count)
        {
            if (_delegates[i](gc))
            {
                _delegates.RemoveAt(i);
                continue;
            }
            ++i;
        }
    }
}
