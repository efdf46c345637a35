/*
 * Input for creating a category, which carries only its title.
 */
namespace SeldeLia.DevKit.Blogging.Dtos.Categories;

public class CreateCategoryDto
{
    public string Title { get; set; }
}
