/*
 * Defines the three events that Post raises. Each carries a full snapshot of the post, with
 * UrlSlug flattened to its string Value.
 */
using SeldeLia.DevKit.Domain.Events;

namespace SeldeLia.DevKit.Blogging.Domain.Posts;


public record PostCreated(string PostId, string Title, string Content, string UrlSlug, PostStatus Status, string CategoryId) : IDomainEvent;

public record PostUpdated(string PostId, string Title, string Content, string UrlSlug, PostStatus Status, string CategoryId) : IDomainEvent;

public record PostRemoved(string PostId, string Title, string Content, string UrlSlug, PostStatus Status, string CategoryId) : IDomainEvent;
