/*
 * Checks that ThreadSafeStore calls its creator once per new key and reuses the cached value
 * afterwards, and that a null creator is refused in the constructor.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Utilities;
using Xunit;

public class ThreadSafeStoreTests {
    [Fact]
    public void CreatorRunsOncePerKey() {
        List<int> created = new List<int>();
        ThreadSafeStore<int, string> store = new ThreadSafeStore<int, string>(key => { created.Add(key); return "v" + key; });

        Assert.Equal("v1", store.Get(1));
        Assert.Equal("v2", store.Get(2));
        Assert.Equal("v1", store.Get(1));
        Assert.Equal(new[] { 1, 2 }, created);
    }

    [Fact]
    public void NullCreatorThrows() {
        Assert.Throws<ArgumentNullException>(() => new ThreadSafeStore<int, string>(null));
    }
}
