using Microsoft.Extensions.DependencyInjection;
using SeldeLia.DevKit.Blogging;
using SeldeLia.DevKit.Blogging.Services.Posts;
using SeldeLia.DevKit.Contracts.Models;
using SeldeLia.DevKit.Infrastructure.Database;

// What a host does with the blogging module: it gives logging and the settings, registers the module, and uses it.
var services = new ServiceCollection();
services.AddLogging();
services.AddSingleton(new MongoDbSettings { ConnectionString = args.FirstOrDefault() ?? "mongodb://localhost:27017", DatabaseName = "blog" });
services.AddSingleton(new ApplicationSettings { Default = { Url = "https://blog.example" } });
services.AddBloggingModule();

using var provider = services.BuildServiceProvider();
provider.UseBloggingModule();

Console.WriteLine(provider.GetService<IPostService>() is null
    ? "The blogging module is not licensed: it registered nothing, so IPostService could not be resolved."
    : "IPostService resolved: the blogging module is registered.");
