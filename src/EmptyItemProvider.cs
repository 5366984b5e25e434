/*
 * Returns a new, empty list of items on each call, owned by the caller.
 */
using System.Collections.Generic;

internal sealed class EmptyItemProvider : DataAccessBase {
    public EmptyItemProvider() {}

    public List<ListItem> CreateEmptyList() {
        List<ListItem> relt = new List<ListItem>();

        return relt;
    }
}
