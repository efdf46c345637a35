/*
 * Update input for a category, which reuses the create shape unchanged.
 */
namespace SeldeLia.DevKit.Blogging.Dtos.Categories;

public class UpdateCategoryDto: CreateCategoryDto
{
}
