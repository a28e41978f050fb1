/*
 * Holds one scene's window bookkeeping: a stack of shown windows, a stack of windows set aside for
 * later redisplay, and a name-to-window map. The second constructor adopts the given collections
 * rather than copying them.
 */
using System.Collections.Generic;

public class HWindowData
{
    public Stack<HWindowBase> windowActiveStack = new Stack<HWindowBase>();
    public Stack<HWindowBase> windowDisStack = new Stack<HWindowBase>();
    public Dictionary<string, HWindowBase> windowMap = new Dictionary<string, HWindowBase>();

    public HWindowData()
    {

    }

    public HWindowData(Stack<HWindowBase> windowStack, Stack<HWindowBase> windowDisStack, Dictionary<string, HWindowBase> windowMap)
    {
        this.windowActiveStack = windowStack;
        this.windowDisStack = windowDisStack;
        this.windowMap = windowMap;
    }
}
