namespace Resto.Front.Api { }
