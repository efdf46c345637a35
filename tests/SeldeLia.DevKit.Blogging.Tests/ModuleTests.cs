using Microsoft.Extensions.DependencyInjection;
using SeldeLia.DevKit.Blogging.Services.Posts;

namespace SeldeLia.DevKit.Blogging.Tests;

public class ModuleTests
{
    [Fact]
    public void AddBloggingModule_registers_nothing_while_the_licence_refuses()
    {
        var services = new ServiceCollection();

        services.AddBloggingModule();

        // With the licence refusing, nothing is registered, so resolving IPostService must fail.
        Assert.Empty(services);
        Assert.Throws<InvalidOperationException>(() => services.BuildServiceProvider().GetRequiredService<IPostService>());
    }
}
