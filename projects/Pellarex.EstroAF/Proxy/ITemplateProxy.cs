/*
 * Declares the template operations a proxy offers for an item. Each one is asynchronous and
 * reports through its delegate: reading an entity from a named template, saving a template,
 * deleting one, making one the default, and checking a proposed name.
 */
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF.Proxy
{
    public interface ITemplateProxy
    {
        void ReadFromTemplateAsync<T>(string itemName, string templateName, Action<T> callback) where T : AbstractBindableEntity;

        void UpdateTemplateAsync<T>(string itemName, string templateName, string category, string user, bool isCompanyTemplate, T entity, Action callback) where T : AbstractBindableEntity;

        void DeleteTemplateAsync(string itemName, string templateName, Action callback);

        void MakeDefaultTemplateAsync(string itemName, string templateName, Action callback);

        void ValidateTemplateNameAsync(string itemName, string name, bool isUserTemplate, Action<ResultEntity> innerCallback);
    }
}
