/*
 * Gives implementers a read-only Guid through the UniqueId property.
 */
using System;

public interface IUniqueId
{
	Guid UniqueId { get; }
}
