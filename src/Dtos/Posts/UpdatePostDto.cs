/*
 * Update input for a post, identical in shape to the create input.
 */
namespace SeldeLia.DevKit.Blogging.Dtos.Posts;

public class UpdatePostDto: CreatePostDto
{
}
