/*
 * Category search input that adds nothing to the shared search fields it inherits.
 */
using SeldeLia.DevKit.Contracts.Dtos;

namespace SeldeLia.DevKit.Blogging.Dtos.Categories;

public class SearchCategoriesDto: SearchInputDto
{
}
