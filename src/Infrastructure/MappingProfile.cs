/*
 * Sets up AutoMapper maps from the post and category domain types to their read DTOs and flattens
 * each UrlSlug value object to its string.
 */
using AutoMapper;

using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Dtos.Categories;
using SeldeLia.DevKit.Blogging.Domain.Categories;

namespace SeldeLia.DevKit.Blogging.Infrastructure
{
    internal class MappingProfile : Profile
    {
        public MappingProfile()
        {
            // Other members map by matching names; only UrlSlug needs an explicit source.
            CreateMap<Post, GetPostDto>()
                .ForMember(dest => dest.UrlSlug, opt => opt.MapFrom(src => src.UrlSlug.Value));

            CreateMap<Category, GetCategoryDto>()
                .ForMember(dest => dest.UrlSlug, opt => opt.MapFrom(src => src.UrlSlug.Value));
        }
    }
}
