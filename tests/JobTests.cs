using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void Placeholder() => Assert.NotNull(Arena.Build());
}
